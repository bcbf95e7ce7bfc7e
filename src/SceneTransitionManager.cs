/*
 * Raises panelFundido's alpha from 0 to 1 over duracionFundido seconds in a coroutine, then loads
 * the named scene once alpha reaches 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades a full-screen panel in, then loads the next scene; the first instance to wake becomes
/// Instance.
/// </summary>
public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance { get; private set; }

    [Header("Fundido")]
    [SerializeField] CanvasGroup panelFundido;
    [SerializeField] float duracionFundido = 1f;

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

    public void FadeInToNextScene(string sceneName)
    {
        StartCoroutine(FadeIn(sceneName));
    }

    IEnumerator FadeIn(string sceneName)
    {
        float tiempo = 0;
        while (tiempo < duracionFundido)
        {
            // Alpha is set before each yield, so the first frame shows 0. At 1 s and 1/60 s frames
            // it rises by about 0.0167 per frame for about 60 frames; a duration of 0 skips the
            // loop.
            panelFundido.alpha = tiempo / duracionFundido;
            yield return null;
            tiempo += Time.deltaTime;
        }
        panelFundido.alpha = 1;
        SceneManager.LoadScene(sceneName);
    }
}
