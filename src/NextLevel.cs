/*
 * Loads LevelIntermedio1 directly, with no transition, when the Player-tagged object enters this
 * trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Nextlevel : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            SceneManager.LoadScene("LevelIntermedio1");
        }
    }
}
