/*
 * Runs the boss level. Start freezes the boss and entrance Animators at speed 0 and finds the
 * tagged player. StartBossFight releases them, activates BossController, shows the boss UI,
 * confines the camera to the boss zone and loops the intro music. BossController later calls
 * PlayBossMusic when the boss reaches Idle and StopBossFight when its death sequence ends, which
 * reveals FinishTrigger; FinishGame shows the win screen and plays the win sound.
 */
using Unity.Cinemachine;
using UnityEngine;

public class BossLevelManager : MonoBehaviour
{
    public static BossLevelManager Instance { get; private set; }

    [SerializeField] Animator Boss;

    [SerializeField] Animator Entrance;

    public PlayerController Player;

    [Header("Interactables")]
    [SerializeField] GameObject FinishTrigger;

    [Header("UI")]
    [SerializeField] GameObject BossUI;
    [SerializeField] GameObject WinUI;

    [Header("Camera")]
    [SerializeField] CinemachineCamera cinemachine;

    [Header("Camera Zones")]
    [SerializeField] Collider CameraZoneBoss;


    [Header("Sounds")]
    [SerializeField] AudioClip WinSound;

    [Header("Music")]
    [SerializeField] AudioClip BossMusicIntro;
    [SerializeField] AudioClip BossMusic;

    private void Awake()
    {
        // Registration follows the same first-wins rule as AudioManager.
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

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        Boss.speed = 0;
        Entrance.speed = 0;
    }

    public void StartBossFight()
    {
        Boss.speed = 1;
        Boss.GetComponent<BossController>().BossActive = true;
        Entrance.speed = 1;

        // The confiner keeps the camera inside CameraZoneBoss for the fight.
        cinemachine.GetComponent<CinemachineConfiner3D>().BoundingVolume = CameraZoneBoss;

        BossUI.SetActive(true);

        if (AudioManager.Instance != null) { AudioManager.Instance.PlayAudio(BossMusicIntro, true); }

        // Only x and z move to the origin, so the respawn height is kept.
        Player.playerRespawnPoint.x = 0;
        Player.playerRespawnPoint.z = 0;
    }

    public void StopBossFight()
    {
        BossUI.SetActive(false);
        FinishTrigger.SetActive(true);
    }

    public void FinishGame()
    {
        WinUI.SetActive(true);
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySoundFXClip(WinSound, transform.position);
        }
    }

    public void PlayBossMusic()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayAudio(BossMusic, true);
        }
    }

    public void GoToMenu()
    {
        // Without a SceneLoader instance, the call does nothing.
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.LoadSceneWithTransition("StartLevel");
        }
    }
}
