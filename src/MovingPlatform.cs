/*
 * Carries the player by making it a child of the platform while it is inside the trigger. On exit
 * it unparents the player only if this platform is still its parent.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.transform.SetParent(transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && other.transform.parent == transform)
        {
            other.transform.SetParent(null);
        }
    }
}
