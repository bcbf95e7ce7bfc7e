/*
 * Door interactable for the intermediate levels. The correct door freezes the player and loads the
 * next scene in a fixed sequence, and any other door resets the level through
 * NivelIntermedioManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Puerta : Interactable
{
    [Header("Puerta correcta o incorrecta")]
    [SerializeField] private bool EsCorrecta;
    /// <summary>
    /// Set when the correct door starts a transition and never reset here, so later interactions
    /// return false.
    /// </summary>
    private bool haciendoTransicion;

    PlayerController playerController;

    void Start()
    {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    void Update()
    {

    }
    public override bool Interact()
    {   
        if (!haciendoTransicion)
        {
            if (EsCorrecta)
            {
                haciendoTransicion = true;
                playerController.PuedeMoverse = false;

                if (SceneLoader.Instance != null)
                {
                    SceneLoader.Instance.LoadSceneWithTransition(GetNextScene());
                }
            }
            else
            {
                NivelIntermedioManager.Instance.ReiniciarNivel();
            }
            // A wrong door also returns true, so PlayerInteract hides the prompt after the player
            // is moved back.
            return true;
        }
        else
        {
            return false;
        }
    }

    public string GetNextScene()
    {
        // Maps the active scene to the next one: LevelIntermedio1 to LevelIntermedio2,
        // LevelIntermedio2 to LevelIntermedio3, LevelIntermedio3 to BossLevel, and any other name
        // to StartLevel.
        string scene = SceneManager.GetActiveScene().name;
        switch (scene)
        {
            case "LevelIntermedio1":
                return "LevelIntermedio2";
            case "LevelIntermedio2":
                return "LevelIntermedio3";
            case "LevelIntermedio3":
                return "BossLevel";
            default:
                return "StartLevel";
        }
    }
}
