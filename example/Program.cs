/*
 * Plays through the start level from an empty scene and turns the outcome into the exit code: 0
 * when the active scene has become LevelIntermedio1, 1 otherwise. Main first builds the ground,
 * player, managers, map and temple door, setting private fields through Engine.Set, then steps one
 * frame so the active components get Start. After that it alternates scripted input (the menu
 * button, the Move action, trigger messages, Interact presses, a mouse drag) with Engine.Step
 * calls, and prints one line per stage from state read back off the objects it built.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the start level once, doing the host's part as the engine would: it builds the level's objects,
/// sets their serialized fields, feeds scripted input and steps the frames. The game logic is all in src/.
/// </summary>
public static class Program
{
    /// <summary>
    /// Stands for a key press: this one context, with performed set, is passed to both Interact
    /// calls.
    /// </summary>
    static readonly InputAction.CallbackContext Press = new InputAction.CallbackContext { performed = true };

    public static int Main()
    {
        // Clears what a previous scene left, such as objects, time, timeScale and the mouse, and
        // names the scene StartLevel, the name the final wait loop compares against.
        Engine.Reset("StartLevel");
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 1, -10);
        BoxCollider ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") }.AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0, -0.5f, 0);
        // A 40×1×40 box centred at y -0.5 has its top face at y 0, so the unit player box at y 0.5
        // rests on it with its bottom at 0.
        ground.size = new Vector3(40, 1, 40);

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(-5, 0.5f, 0);
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        PlayerInput input = player.AddComponent<PlayerInput>();
        GameObject groundCheck = new GameObject("GroundCheck");
        groundCheck.transform.SetParent(player.transform);
        // Local y -0.5 under a player at y 0.5 puts the ground check at world y 0, on the ground's
        // top face.
        groundCheck.transform.localPosition = new Vector3(0, -0.5f, 0);
        PlayerController controller = player.AddComponent<PlayerController>();
        Engine.Set(controller, "groundCheck", groundCheck.transform);
        Engine.Set(controller, "groundLayer", (LayerMask)LayerMask.GetMask("Ground"));
        Engine.Set(controller, "hurtTime", 0.5f);
        TextMeshPro overhead = new GameObject("OverHeadMsg").AddComponent<TextMeshPro>();
        overhead.gameObject.SetActive(false);
        PlayerInteract interact = player.AddComponent<PlayerInteract>();
        Engine.Set(interact, "OverHeadMsg", overhead);

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.bgmSource = audio.gameObject.AddComponent<AudioSource>();
        audio.sfxSource = audio.gameObject.AddComponent<AudioSource>();
        Engine.Set(audio, "soundFXObject", Engine.Prefab("SFX").AddComponent<AudioSource>());
        audio.startMusicClip = new AudioClip { name = "StartMusic", length = 60 };
        new GameObject("SceneLoader").AddComponent<SceneLoader>();
        SceneTransitionManager transition = new GameObject("SceneTransitionManager").AddComponent<SceneTransitionManager>();
        Engine.Set(transition, "panelFundido", new GameObject("Fundido").AddComponent<CanvasGroup>());
        Pausa pausa = new GameObject("Pausa").AddComponent<Pausa>();
        Engine.Set(pausa, "menuPausa", new GameObject("MenuPausa"));
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        Engine.Set(menu, "menuPanel", new GameObject("MenuPanel"));

        EntradaTemploInteractable temple = new GameObject("EntradaTemplo").AddComponent<EntradaTemploInteractable>();
        AbrirMapaInteractable map = new GameObject("Mapa").AddComponent<AbrirMapaInteractable>();
        map.Msg = "Press E to open the map";
        map.panelMapaTrazo = new GameObject("PanelMapaTrazo");
        map.panelMapaTrazo.SetActive(false);
        map.mapaUI = new GameObject("MapaUI");
        map.mapaUI.SetActive(false);
        DrawLineMap draw = map.panelMapaTrazo.AddComponent<DrawLineMap>();
        draw.contenedorPuntosReferencia = new GameObject("PuntosReferencia").transform;
        // Four reference points on the z = 0 plane, which the mouse later visits in this order
        // while the button is held.
        Vector3[] points = { new Vector3(-1.5f, 1, 0), new Vector3(-0.5f, 1.5f, 0), new Vector3(0.5f, 1.5f, 0), new Vector3(1.5f, 1, 0) };
        foreach (Vector3 point in points)
        {
            Transform t = new GameObject("Point").transform;
            t.SetParent(draw.contenedorPuntosReferencia);
            t.position = point;
        }
        draw.contenedorTrazos = new GameObject("Trazos").transform;
        draw.linePrefab = Engine.Prefab("Linea");
        draw.linePrefab.AddComponent<LineRenderer>();
        draw.puertaTemplo = temple;
        draw.gobjectsToDeactivateWin = new[] { map.gameObject };
        draw.gobjectsToDeactivateLose = new GameObject[0];
        // One frame so the awake, active components get Start before any input is given.
        Engine.Step();

        menu.StartGame();
        Print("Play button", "game started: " + menu.GetGameStarted());
        input.actions["Move"].value = new Vector2(1, 0);
        // Holding Move right for 30 frames of 1/60 s gives half a second of walking.
        Engine.Steps(30);
        Print("Walk right", "horizontal velocity " + (player.GetComponent<Rigidbody>().linearVelocity with { y = 0 }) + ", state " + player.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
        input.actions["Move"].value = new Vector2(0, 0);

        // With no physics simulation, the trigger contact is delivered by hand as an
        // OnTriggerEnter message carrying the player's collider.
        map.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Print("Enter the map's trigger", "overhead: " + overhead.text);
        interact.Interact(Press);
        Print("Interact", "map open: " + map.panelMapaTrazo.activeSelf + ", player may move: " + controller.PuedeMoverse);
        Engine.Step();

        Mouse.current.leftButton.isPressed = true;
        foreach (Vector3 point in points)
        {
            // With the camera at z -10 and the points at z 0, the depth is 10, so one pixel spans
            // 10·tan(30°)/540 ≈ 0.0107 units, and the first point (-1.5, 1, 0) lands near screen
            // (820, 540).
            Mouse.current.position.value = Camera.main.WorldToScreenPoint(point);
            Engine.Step();
        }
        Mouse.current.leftButton.isPressed = false;
        // A frame is stepped after the release, before the result is read, so the scripts run once
        // with the button up.
        Engine.Step();
        Print("Trace the points and release", "tieneElMapa: " + temple.tieneElMapa + ", player may move: " + controller.PuedeMoverse);

        Engine.Steps(10);
        temple.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Print("Enter the temple door's trigger", "overhead: " + overhead.text);
        interact.Interact(Press);
        // Waits at most 120 frames, two seconds at 1/60 s, for the load. A one-second fade needs
        // about 60 of them, and the loop stops as soon as the scene name changes.
        for (int i = 0; i < 120 && SceneManager.GetActiveScene().name == "StartLevel"; i++)
        {
            Engine.Step();
        }
        Print("Interact and wait for the fade", "active scene: " + SceneManager.GetActiveScene().name);
        return SceneManager.GetActiveScene().name == "LevelIntermedio1" ? 0 : 1;
    }

    static void Print(string step, string result) => System.Console.WriteLine("== " + step + ": " + result);
}
