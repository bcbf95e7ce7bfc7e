/*
 * Temple entrance that loads the next scene on interaction, but only after tieneElMapa is set.
 * DrawLineMap sets it on a win, and the prompt text follows the flag every frame.
 */
using UnityEngine;

public class EntradaTemploInteractable : Interactable
{
    [Header("Configuración del Nivel")]
    public string nombreEscenaSiguiente = "LevelIntermedio1";

    [Header("Validación")]
    public bool tieneElMapa = false;

    [Header("Textos a mostrar")]
    public string mensajeSinMapa = "Find the map!";
    
    public string mensajeConMapa = "Press E";

    /// <summary>
    /// PlayerInteract reads Msg only when the player enters the trigger. A change made while the
    /// player stands inside shows on the next entry.
    /// </summary>
    private void Update()
    {
        if (tieneElMapa)
        {
            Msg = mensajeConMapa;
        }
        else
        {
            Msg = mensajeSinMapa;
        }
    }

    public override bool Interact()
    {
        if (tieneElMapa)
        {
            Debug.Log("Entrando al templo...");
            
            if (SceneLoader.Instance != null)
            {
                SceneLoader.Instance.LoadSceneWithTransition(nombreEscenaSiguiente);
            }

            // Returns true even when no SceneLoader exists, so the prompt clears even though no
            // scene loads.
            return true;
        }
        else
        {
            Debug.Log("No puedes entrar, necesitas encontrar el mapa.");
            return false;
        }
    }
}
