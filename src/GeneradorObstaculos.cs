/*
 * Spawns a random obstacle prefab every tiempoGeneracion seconds at a random point inside this
 * object's BoxCollider, but only while NivelIntermedioManager.GenerarObstaculos is true. Spawned
 * obstacles are parented to this transform. When the player enters the box, spawning turns off
 * level-wide.
 */
using UnityEngine;

public class GeneradorObstaculos : MonoBehaviour
{
    [Header("Valores para el generador de obstaculos")]
    [SerializeField] private float tiempoGeneracion = 2f;

    [SerializeField] private GameObject[] prefabObstaculo;

    private BoxCollider zonaGeneracion;
    private Transform padreObstaculos;

    private void Awake()
    {
        zonaGeneracion = GetComponent<BoxCollider>();
        padreObstaculos = GetComponent<Transform>();
    }
    void Start()
    {
        StartCoroutine(GenerarObstaculos());
    }

    /// <summary>
    /// The loop never ends. It waits first, so the first spawn comes tiempoGeneracion seconds after
    /// Start, and the flag is checked again on each tick instead of stopping the coroutine.
    /// </summary>
    System.Collections.IEnumerator GenerarObstaculos()
    {
        while (true)
        {
            yield return new WaitForSeconds(tiempoGeneracion);
            if (NivelIntermedioManager.Instance.GenerarObstaculos)
            {
                Bounds bound = zonaGeneracion.bounds;

                Vector3 posicion = new Vector3(Random.Range(bound.min.x, bound.max.x),
                                    Random.Range(bound.min.y, bound.max.y),
                                    Random.Range(bound.min.z, bound.max.z));

                // Integer Random.Range excludes its maximum, so with 3 prefabs the index is 0, 1
                // or 2.
                int indicePrefab = Random.Range(0, prefabObstaculo.Length);

                Instantiate(prefabObstaculo[indicePrefab], posicion, Quaternion.identity, padreObstaculos);
            }          
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            // NivelIntermedioManager.ReiniciarNivel sets this flag back to true.
            NivelIntermedioManager.Instance.GenerarObstaculos = false;
        }
    }
}
