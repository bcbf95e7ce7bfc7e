/*
 * Handles collisions for one boss hand. BossController switches two flags during its attack
 * phases: one lets the hand push the player away, and the other lets it damage the boss when it
 * touches an object tagged BossHead. Both checks run on contact entry and on every stay frame, so
 * a flag turned on during ongoing contact still takes effect.
 */
using System;
using UnityEngine;

public class BossHand : MonoBehaviour
{
    [Header("Valores para obstaculo")]
    [SerializeField]
    float fuerzaEmpuje = 150f;

    [SerializeField] Rigidbody rb;

    [SerializeField] BossController BossOwner;

    bool canHit;
    bool canDamageBoss;

    public void SetCanHit(bool canHit)
    {
        this.canHit = canHit;
    }

    public void SetCanDamageBoss(bool canDamageBoss)
    {
        this.canDamageBoss = canDamageBoss;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("BossHead"))
        {
            Debug.Log("Try damage: " + canDamageBoss);
            if (canDamageBoss)
            {
                rb.linearVelocity = Vector3.zero;
                BossOwner.Damage();
                // Clearing the flag after one hit stops lasting contact from dealing more damage.
                canDamageBoss = false;
            }
        }

        TryHit(collision.gameObject);
        // Landing on the Ground layer ends the hit window, so a hand lying on the ground no longer
        // pushes the player.
        if(collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            canHit = false;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("BossHead"))
        {
            Debug.Log("Try damage: " + canDamageBoss);
            if (canDamageBoss)
            {
                rb.linearVelocity = Vector3.zero;
                BossOwner.Damage();
                canDamageBoss = false;
            }
        }

        TryHit(collision.gameObject);
    }

    void TryHit(GameObject gameObject)
    {
        // A player whose parent is this hand's transform is skipped.
        if (gameObject.CompareTag("Player") && canHit && gameObject.transform.parent != transform)
        {
            PlayerController jugador = gameObject.GetComponent<PlayerController>();

            Vector3 direccion = jugador.transform.position - transform.position;
            direccion.y = 0;
            // The push goes horizontally away from the hand and falls back to -z when they are
            // under 0.8 units apart; y is then 0.3 and z is forced to -0.3 if smaller, so (1,0,0)
            // becomes (1,0.3,-0.3) before normalizing.
            direccion = (direccion.magnitude > 0.8f) ? direccion.normalized : new Vector3(0, 0, -1);

            direccion.y = 0.3f;
            if (Math.Abs(direccion.z) < 0.3f) direccion.z = -0.3f;

            jugador.EstablecerEmpujeDireccion(0.3f*fuerzaEmpuje, direccion.normalized, true);
            // The player's Rigidbody then ignores the Enemy layer; nothing in this class resets
            // that.
            gameObject.GetComponent<Rigidbody>().excludeLayers = LayerMask.GetMask("Enemy");
        }
    }
}
