/*
 * Opens the map panel and its UI when the player interacts, and freezes the player's movement.
 * While the game is paused, each frame hides both panels again.
 */
using UnityEngine;

public class AbrirMapaInteractable : Interactable
{
    [Header("Mapa de Trazos")]
    public GameObject panelMapaTrazo; 
    public GameObject mapaUI;

    /// <summary>
    /// Returning true makes PlayerInteract clear this target and hide its prompt. Returning false
    /// leaves the prompt in place.
    /// </summary>
    public override bool Interact()
    {
        if (panelMapaTrazo != null)
        {
            panelMapaTrazo.SetActive(true);
            mapaUI.SetActive(true);
            if (GameObject.FindGameObjectWithTag("Player").TryGetComponent(out PlayerController playerController))
            {
                // Movement stays off after this. DrawLineMap sets PuedeMoverse back to true only
                // on a win.
                playerController.PuedeMoverse = false;
            }
            return true;
        }
        else
        {
            Debug.LogWarning("No has asignado el panel del mapa en el inspector.");
            return false;
        }
    }

    private void Update()
    {
        
        if (Pausa.Instance != null && Pausa.Instance.IsPaused)
        {
            if (panelMapaTrazo != null && panelMapaTrazo.activeSelf)
            {
                panelMapaTrazo.SetActive(false);
            }
            if (mapaUI != null && mapaUI.activeSelf)
            {
                mapaUI.SetActive(false);
            }
        }
    }
}
