using UnityEngine;

/// <summary>
/// Shows an indicator while the player is inside this trigger and hides it on leaving.
/// </summary>
public class IndicadorInstrucciones : MonoBehaviour
{
    [Header("GameObject a mostrar/ocultar")]
    public GameObject indicadorVisual;

    private void OnTriggerEnter(Collider other)
    {
        // Detectamos si el jugador entra en el área (debe tener el Collider marcado como Trigger)
        if (other.CompareTag("Player") && indicadorVisual != null)
        {
            indicadorVisual.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Si el jugador sale del área de los puntos, el indicador se apaga
        if (other.CompareTag("Player") && indicadorVisual != null)
        {
            indicadorVisual.SetActive(false);
        }
    }
}
