/*
 * Exercises single level components in a host scene set up by HostTest. Each test adds a component
 * with Add, drives it by calling its Unity message methods through SendMessage or by stepping the
 * engine, then checks positions, object activity or the loaded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelPartsTests : HostTest
{
    [Fact]
    public void DeathZoneRespawnsAndHurtsThePlayer()
    {
        PlayerController player = Player(new Vector3(2, 0, 3));
        DeathZone zone = Add<DeathZone>("DeathZone");
        Engine.Step();
        // The step before this runs a frame with the player at its start point; the move then puts
        // it far away, so a respawn shows up as a jump back.
        player.transform.position = new Vector3(9, -20, 9);
        zone.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = player.gameObject });
        // The respawn lands on the starting point raised by 0.5 on y: (2, 0, 3) becomes (2, 0.5,
        // 3).
        Assert.Equal(new Vector3(2, 0.5f, 3), player.transform.position);
        // Right after a death-zone hit the player cannot be hurt.
        Assert.False(player.CanBeHurted());
    }

    [Fact]
    public void MovingPlatformCarriesThePlayer_AnotherPlatformLeavesItAlone()
    {
        Collider body = Player().GetComponent<Collider>();
        MovingPlatform platform = Add<MovingPlatform>("Plataforma");
        MovingPlatform other = Add<MovingPlatform>("Otra");
        platform.gameObject.SendMessage("OnTriggerEnter", body);
        // While the body is parented to the platform, moving the platform to x = 3 carries the
        // body's world x with it.
        platform.transform.position = new Vector3(3, 0, 0);
        Assert.Equal(3, body.transform.position.x, 3);

        // An exit reported by a different platform leaves the parent in place; only the carrying
        // platform's own exit clears it.
        other.gameObject.SendMessage("OnTriggerExit", body);
        Assert.Same(platform.transform, body.transform.parent);
        platform.gameObject.SendMessage("OnTriggerExit", body);
        Assert.Null(body.transform.parent);
    }

    [Fact]
    public void BlobShadowLiesOnTheSurfaceBelow_HiddenOverNothing()
    {
        // The ground block is centred at y = -0.5 with height 1, so its top face is at y = 0 and
        // it spans -2 to 2 on x and z.
        Ground(new Vector3(0, -0.5f, 0), new Vector3(4, 1, 4));
        GameObject shadow = new GameObject("Sombra");
        BlobShadow blob = Add<BlobShadow>("Cuerpo", new Vector3(1, 5, 1));
        Engine.Set(blob, "shadow", shadow);
        Engine.Set(blob, "offset", 0.6f);
        Engine.Step();
        Assert.True(shadow.activeSelf);
        // The shadow sits straight below the body at (1, 5, 1), on the top face at y = 0.
        Assert.Equal(new Vector3(1, 0, 1), shadow.transform.position);

        // At x = z = 10 the body is past the ground's edge, so nothing lies below and the shadow
        // is deactivated.
        blob.transform.position = new Vector3(10, 5, 10);
        Engine.Step();
        Assert.False(shadow.activeSelf);
    }

    [Fact]
    public void InstructionIndicatorShowsWhileThePlayerIsInside()
    {
        Collider body = Player().GetComponent<Collider>();
        IndicadorInstrucciones zone = Add<IndicadorInstrucciones>("Zona");
        zone.indicadorVisual = new GameObject("Indicador");
        zone.indicadorVisual.SetActive(false);
        zone.gameObject.SendMessage("OnTriggerEnter", body);
        Assert.True(zone.indicadorVisual.activeSelf);
        zone.gameObject.SendMessage("OnTriggerExit", body);
        Assert.False(zone.indicadorVisual.activeSelf);
    }

    [Fact]
    public void OpeningTextHidesAfterItsTime()
    {
        OcultarTextoInicial text = Add<OcultarTextoInicial>("Texto");
        Engine.Set(text, "tiempoDeEsperar", 1f);
        // With a 1 second wait the text is still shown after 50 steps but hidden by 70.
        Engine.Steps(50);
        Assert.True(text.gameObject.activeSelf);
        Engine.Steps(20);
        Assert.False(text.gameObject.activeSelf);
    }

    [Fact]
    public void NextLevelTriggerLoadsTheFirstIntermediateLevel()
    {
        Nextlevel trigger = Add<Nextlevel>("Salida");
        trigger.gameObject.SendMessage("OnTriggerEnter", Player().GetComponent<Collider>());
        Engine.Step();
        Assert.Equal("LevelIntermedio1", SceneManager.GetActiveScene().name);
    }
}
