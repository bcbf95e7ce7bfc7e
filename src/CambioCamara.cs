/*
 * When the player enters this trigger, makes the assigned Cinemachine camera the active one
 * through NivelIntermedioManager's priority swap.
 */
using UnityEngine;
using Unity.Cinemachine;

public class CambioCamara : MonoBehaviour
{
    [Header("Camara")]
    [SerializeField] private CinemachineCamera cinemachineCamera;
    private void OnTriggerEnter(Collider other)
    {       
        if (other.gameObject.CompareTag("Player"))
        {
            NivelIntermedioManager.Instance.CambioCamara(cinemachineCamera);
        }
    }
}
