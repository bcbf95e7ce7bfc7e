/*
 * Tracks the interactable whose trigger the player is in and shows its Msg on an overhead text
 * that faces the camera. On the Interact input it calls that target, and a true result clears both
 * the target and the text.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class PlayerInteract : MonoBehaviour
{
    [SerializeField] private TextMeshPro OverHeadMsg;
    private Interactable CurrentInteractable;

    private void Update()
    {
        // Matching the camera's forward each frame keeps the text facing the viewer.
        OverHeadMsg.transform.forward = Camera.main.transform.forward;
    }

    public void SetInteractable(Interactable interactable)
    {
        CurrentInteractable = interactable;

        if (interactable != null)
        {
            SetText(interactable.Msg);
            Debug.Log("Current Interactable: " + interactable.gameObject);
        }
        else
        {
            DeleteText();
        }
    }

    public void SetText(string text)
    {
        OverHeadMsg.text = text;
        OverHeadMsg.gameObject.SetActive(true);
    }

    public void DeleteText()
    {
        OverHeadMsg.text = "";
        OverHeadMsg.gameObject.SetActive(false);
    }

    public void Interact(InputAction.CallbackContext callbackContext)
    {
        if (callbackContext.performed)
        {
            Debug.Log("Interact");

            // A false result keeps the target, so the player can press again.
            if (CurrentInteractable != null && CurrentInteractable.Interact())
            {
                SetInteractable(null);
            }
        }
    }
}
