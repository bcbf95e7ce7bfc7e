using UnityEngine;

/// <summary>
/// Start menu: the game counts as started once its play button is used; the first instance to wake
/// becomes Instance.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public static MainMenu Instance { get; private set; }

    [Header("UI")]
    [SerializeField] GameObject menuPanel;

    bool gameStarted = false;

    private void Awake()
    {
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

    public bool GetGameStarted()
    {
        return gameStarted;
    }

    /// <summary>
    /// Called by the menu's play button.
    /// </summary>
    public void StartGame()
    {
        gameStarted = true;
        menuPanel.SetActive(false);
    }
}
