/*
 * Sends the tagged player back to its stored respawn point and calls Hurt whenever it touches or
 * stays on this collider, using a player reference found once in Start.
 */
using Unity.Cinemachine;
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    PlayerController Player;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            RespawnPlayer();
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Stay contacts also respawn, so the player is reset again on every frame it keeps
            // touching.
            RespawnPlayer();
        }
    }

    void RespawnPlayer()
    {
        Player.transform.position = Player.playerRespawnPoint;
        Player.Hurt();
        Debug.Log("Respawn");
    }
}
