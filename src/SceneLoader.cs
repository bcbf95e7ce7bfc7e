/*
 * Scene-loading singleton that keeps the first instance and clears it when that instance is
 * destroyed. Loads go through SceneTransitionManager's fade when one exists, and otherwise
 * straight through SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance;

    private void Awake()
    {
        // A second instance does not replace the first and is not destroyed here.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void LoadSceneWithTransition(string name)
    {
        if (SceneTransitionManager.Instance != null)
        {
            Debug.Log("Loading scene with transition: " + name);
            SceneTransitionManager.Instance.FadeInToNextScene(name);
        }
        else
        {
            LoadScene(name);
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
