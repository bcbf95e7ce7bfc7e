/*
 * Base class for trigger-area interactables. When the Player-tagged object with a PlayerInteract
 * enters or leaves the trigger, this object becomes or stops being its current target. Subclasses
 * override Interact and return true when the interaction is used up.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
    [Multiline]
    public string Msg;

    public virtual bool Interact()
    {
        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && other.TryGetComponent(out PlayerInteract playerInteract))
        {
            playerInteract.SetInteractable(this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && other.TryGetComponent(out PlayerInteract playerInteract))
        {
            // Clears whatever target is currently set, even if another interactable registered
            // after this one.
            playerInteract.SetInteractable(null);
        }
    }
}
