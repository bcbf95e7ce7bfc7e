/*
 * Covers the start level's interaction chain: the player's overhead message, the map that opens a
 * tracing panel, the line-drawing check that unlocks the temple door, scene loading with and
 * without a fade, pause and the main menu. The constructor builds the setup each test starts from.
 * It makes a player, the door, and the map with its panel and UI. It adds a DrawLineMap with two
 * reference points A and B, a line prefab, and win and lose objects for it to switch. Traces are
 * drawn with the simulated mouse through the Trace helper.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class StartLevelTests : HostTest
{
    /// <summary>
    /// Tracing from A to B wins; Far lies 3 units above both, away from either point.
    /// </summary>
    static readonly Vector3 A = new Vector3(-1, 1, 0);
    static readonly Vector3 B = new Vector3(1, 1, 0);
    static readonly Vector3 Far = new Vector3(0, 4, 0);

    readonly PlayerController player;
    readonly EntradaTemploInteractable door;
    readonly AbrirMapaInteractable map;
    readonly DrawLineMap draw;
    readonly GameObject win;
    readonly GameObject lose;

    public StartLevelTests()
    {
        player = Player();
        door = Add<EntradaTemploInteractable>("EntradaTemplo");
        map = Add<AbrirMapaInteractable>("Mapa");
        map.panelMapaTrazo = new GameObject("PanelMapaTrazo");
        map.panelMapaTrazo.SetActive(false);
        map.mapaUI = new GameObject("MapaUI");
        map.mapaUI.SetActive(false);
        draw = map.panelMapaTrazo.AddComponent<DrawLineMap>();
        draw.contenedorPuntosReferencia = new GameObject("Puntos").transform;
        foreach (Vector3 point in new[] { A, B })
        {
            Transform t = new GameObject("Point").transform;
            t.SetParent(draw.contenedorPuntosReferencia);
            t.position = point;
        }
        draw.contenedorTrazos = new GameObject("Trazos").transform;
        draw.linePrefab = Engine.Prefab("Linea");
        draw.linePrefab.AddComponent<LineRenderer>();
        draw.puertaTemplo = door;
        win = new GameObject("Ganar");
        lose = new GameObject("Perder");
        draw.gobjectsToDeactivateWin = new[] { win };
        draw.gobjectsToDeactivateLose = new[] { lose };
        // Lose starts hidden, so a failed trace shows as it turning active, while win starts
        // active, so success shows as it turning off.
        lose.SetActive(false);
    }

    /// <summary>
    /// Presses on the first point, moves through the others a frame each, then releases.
    /// </summary>
    static void Trace(params Vector3[] points)
    {
        // Each point is held for one step with the button down, so it is read as a drag position.
        Mouse.current.leftButton.isPressed = true;
        foreach (Vector3 point in points)
        {
            Mouse.current.position.value = Camera.main.WorldToScreenPoint(point);
            Engine.Step();
        }
        // The last step lets the release be read before the caller checks the result.
        Mouse.current.leftButton.isPressed = false;
        Engine.Step();
    }

    /// <summary>
    /// Name of the active scene; tests begin in StartLevel.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void InteractionShowsTheMessage_UsesTheTarget_ClearsOnSuccessOrLeaving()
    {
        Collider body = player.GetComponent<Collider>();
        PlayerInteract interact = player.GetComponent<PlayerInteract>();
        TextMeshPro text = Engine.Get<TextMeshPro>(interact, "OverHeadMsg");
        Engine.Step();
        door.gameObject.SendMessage("OnTriggerEnter", body);
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal("Find the map!", text.text);

        // Without the map the interaction fails and the message stays.
        interact.Interact(Performed);
        Assert.Equal("Find the map!", text.text);
        door.tieneElMapa = true;
        interact.Interact(Performed);
        Assert.False(text.gameObject.activeSelf);

        // Entering and leaving again ends with the text hidden and emptied.
        door.gameObject.SendMessage("OnTriggerEnter", body);
        door.gameObject.SendMessage("OnTriggerExit", body);
        Assert.False(text.gameObject.activeSelf);
        Assert.Equal("", text.text);
    }

    [Fact]
    public void TracingTheMapOpensTheTemple()
    {
        // Opening the map shows both panels and stops player movement until a trace ends.
        Assert.True(map.Interact());
        Assert.True(map.panelMapaTrazo.activeSelf && map.mapaUI.activeSelf);
        Assert.False(player.PuedeMoverse);
        Engine.Step();
        Trace(A, B);
        // An A to B trace gives the door the map, turns off the win objects and gives movement
        // back.
        Assert.True(door.tieneElMapa);
        Assert.False(win.activeSelf);
        Assert.True(player.PuedeMoverse);
    }

    [Fact]
    public void TraceRules_ElsewhereLoses_ResetLetsTheNextTraceWin()
    {
        map.Interact();
        Engine.Step();
        // A trace one unit long starting at Far touches neither reference point and loses.
        Trace(Far, Far + new Vector3(1, 0, 0));
        Assert.True(lose.activeSelf);
        Assert.False(door.tieneElMapa);

        // Resetting hides the lose objects and removes every drawn line from contenedorTrazos, so
        // a fresh A to B trace can still win.
        draw.ResetearTrazos();
        Engine.Step();
        Assert.False(lose.activeSelf);
        Assert.Empty(draw.contenedorTrazos);
        Trace(A, B);
        Assert.True(door.tieneElMapa);
    }

    [Fact]
    public void TraceRules_HeldStillAddsNoPoints_SoAMostlyHeldTraceLoses()
    {
        map.Interact();
        Engine.Step();
        // The trace stays 21 frames at A, then goes to Far, then B; repeated mouse positions add
        // no new line points.
        Trace(Enumerable.Repeat(A, 21).Concat(new[] { Far, B }).ToArray());
        // The one line has 3 positions, A once plus Far and B, and the Far point makes it lose.
        Assert.Equal(3, draw.contenedorTrazos.Cast<Transform>().Single().GetComponent<LineRenderer>().positionCount);
        Assert.True(lose.activeSelf);
        Assert.False(door.tieneElMapa);
    }

    [Fact]
    public void MapWithoutPanelWarnsAndRefuses()
    {
        map.panelMapaTrazo = null;
        // Console output is swapped for a StringWriter to catch the warning, and restored in
        // finally so later tests write to the real console.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Assert.False(map.Interact());
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Warning", output.ToString());
        // A refused map leaves movement enabled.
        Assert.True(player.PuedeMoverse);
    }

    [Fact]
    public void TempleDoorNeedsTheMapThenLoadsTheNextScene()
    {
        // The door's message depends on whether it has the map, so it is read again after a step.
        Add<SceneLoader>("SceneLoader");
        Engine.Step();
        Assert.Equal("Find the map!", door.Msg);
        Assert.False(door.Interact());
        door.tieneElMapa = true;
        Engine.Step();
        Assert.Equal("Press E", door.Msg);
        // With the map the door interaction succeeds, and the new scene is active one step later.
        Assert.True(door.Interact());
        Engine.Step();
        Assert.Equal("LevelIntermedio1", Scene);
    }

    [Fact]
    public void SceneChangeFadesBeforeLoading()
    {
        SceneLoader loader = Add<SceneLoader>("SceneLoader");
        SceneTransitionManager transition = Add<SceneTransitionManager>("Transicion");
        CanvasGroup panel = Add<CanvasGroup>("Fundido");
        panel.alpha = 0;
        Engine.Set(transition, "panelFundido", panel);
        // The fade lasts 0.5 seconds. After 15 steps alpha is part way, between 0.3 and 0.7, and
        // the old scene is still active. By 35 steps the new scene has loaded.
        Engine.Set(transition, "duracionFundido", 0.5f);
        loader.LoadSceneWithTransition("LevelIntermedio1");
        Engine.Steps(15);
        Assert.Equal("StartLevel", Scene);
        Assert.InRange(panel.alpha, 0.3f, 0.7f);
        Engine.Steps(20);
        Assert.Equal("LevelIntermedio1", Scene);
    }

    [Fact]
    public void SceneLoaderRules_WithoutTransitionLoadsAtOnce_ExitQuits()
    {
        SceneLoader loader = Add<SceneLoader>("SceneLoader");
        // With no SceneTransitionManager present, the scene loads after one step.
        loader.LoadSceneWithTransition("BossLevel");
        Engine.Step();
        Assert.Equal("BossLevel", Scene);
        loader.ExitGame();
        // ExitGame is observed through the host's Application.quitRequested flag.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void PauseWaitsForTheGameToStart_ThenStopsTimeAndClosesTheMap()
    {
        Pausa pausa = Add<Pausa>("Pausa");
        GameObject menuPausa = new GameObject("MenuPausa");
        menuPausa.SetActive(false);
        Engine.Set(pausa, "menuPausa", menuPausa);
        MainMenu menu = Add<MainMenu>("MainMenu");
        Engine.Set(menu, "menuPanel", new GameObject("MenuPanel"));
        Engine.Step();
        // A pause press before the main menu has started the game does nothing.
        player.Pause(Performed);
        Assert.False(pausa.IsPaused);

        menu.StartGame();
        // The map is opened after StartGame so the test can see pausing close it.
        map.Interact();
        player.Pause(Performed);
        Assert.True(pausa.IsPaused);
        Assert.Equal(0, Time.timeScale);
        Assert.True(menuPausa.activeSelf);
        // The map panels are checked closed one step after pausing.
        Engine.Step();
        Assert.False(map.panelMapaTrazo.activeSelf || map.mapaUI.activeSelf);

        // A second pause press resumes: timeScale goes back to 1 and the pause menu is hidden.
        player.Pause(Performed);
        Assert.False(pausa.IsPaused);
        Assert.Equal(1, Time.timeScale);
        Assert.False(menuPausa.activeSelf);
    }

    [Fact]
    public void MainMenuPlayButtonStartsTheGame()
    {
        MainMenu menu = Add<MainMenu>("MainMenu");
        GameObject panel = new GameObject("MenuPanel");
        Engine.Set(menu, "menuPanel", panel);
        // The game is not started until StartGame, which also hides the menu panel.
        Assert.False(menu.GetGameStarted());
        menu.StartGame();
        Assert.True(menu.GetGameStarted());
        Assert.False(panel.activeSelf);
    }
}
