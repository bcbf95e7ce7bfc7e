/*
 * Obstacle that ignores collisions with the object tagged Pared 3 and slides toward -Z once it
 * touches a Ground-layer object. It knocks the player away on contact and destroys itself after
 * tiempoVida seconds.
 */
using UnityEngine;

public class Obstaculo : MonoBehaviour
{
    [Header("Valores para obstaculo")]
    [SerializeField] private float velocidad;
    [SerializeField] private float tiempoVida;
    [SerializeField] private float fuerzaEmpuje;

    private bool tocoSuelo = false;

    private Collider ColliderMuro;
    private Collider ColliderObstaculo;
    void Start()
    {
        ColliderMuro = GameObject.FindGameObjectWithTag("Pared 3")?.GetComponent<Collider>();
        ColliderObstaculo = GetComponent<Collider>();
        Physics.IgnoreCollision(ColliderObstaculo, ColliderMuro, true);

        Destroy(gameObject, tiempoVida);
    }

    void Update()
    {
        if (tocoSuelo)
        {
            // Moves by transform, not by physics, at velocidad units per second.
            transform.position += Vector3.back * velocidad * Time.deltaTime;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground")) 
        {
            tocoSuelo = true;
        }
        if(collision.gameObject.CompareTag("Player"))
        {
            PlayerController playerController = collision.gameObject.GetComponent<PlayerController>();
            Vector3 dir = playerController.transform.position - transform.position;
            // Setting y to 1 before normalizing adds lift. For example, an offset of (1, -0.5, 0)
            // becomes (1, 1, 0), which normalizes to about (0.71, 0.71, 0).
            dir.y = 1; // Ajusta la dirección para que el jugador se empuje hacia arriba
            // The force is scaled by 0.18 and applied as a velocity. PlayerController ignores it
            // while the player's hurt timer is running.
            playerController.EstablecerEmpujeDireccion(0.18f * fuerzaEmpuje, dir.normalized);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
    }
}
