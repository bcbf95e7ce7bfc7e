using UnityEngine;

/// <summary>
/// Pause toggle: while paused game time stands still and the pause menu shows; the first instance to
/// wake becomes Instance.
/// </summary>
public class Pausa : MonoBehaviour
{
    public static Pausa Instance { get; private set; }

    [Header("UI")]
    [SerializeField] GameObject menuPausa;

    public bool IsPaused { get; private set; }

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

    public void AlternPause()
    {
        IsPaused = !IsPaused;
        Time.timeScale = IsPaused ? 0 : 1;
        menuPausa.SetActive(IsPaused);
    }
}
