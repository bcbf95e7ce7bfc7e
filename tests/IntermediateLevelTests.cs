/*
 * Tests the intermediate levels against a scene with the player on ground and an initial
 * Cinemachine camera at priority 1 held by the level manager. They cover the obstacle spawner, the
 * sliding obstacle, doors that load the next level or restart this one, the fixed order of levels
 * and camera zones. Collisions and trigger entries come from sending the engine messages straight
 * to the objects.
 */
using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IntermediateLevelTests : HostTest
{
    readonly PlayerController player;
    readonly CinemachineCamera camaraInicial;
    readonly NivelIntermedioManager manager;

    public IntermediateLevelTests() : base("LevelIntermedio1")
    {
        player = Player();
        camaraInicial = Add<CinemachineCamera>("CamaraInicial");
        camaraInicial.Priority = 1;
        manager = Add<NivelIntermedioManager>("NivelIntermedioManager");
        Engine.Set(manager, "CamaraInicial", camaraInicial);
    }

    [Fact]
    public void SpawnerDropsObstaclesInItsBoxUntilThePlayerArrives()
    {
        GameObject spawner = new GameObject("Generador");
        spawner.transform.position = new Vector3(0, 10, 0);
        // The box is 4 by 1 by 2 around (0, 10, 0), so a drop must land within x ±2, y 9.5 to 10.5
        // and z ±1.
        spawner.AddComponent<BoxCollider>().size = new Vector3(4, 1, 2);
        GeneradorObstaculos generador = spawner.AddComponent<GeneradorObstaculos>();
        Engine.Set(generador, "prefabObstaculo", new[] { Engine.Prefab("Roca") });
        Engine.Steps(130);
        // Single fails unless exactly one obstacle was dropped, as a child of the spawner, in 130
        // frames.
        Vector3 rock = spawner.transform.Cast<Transform>().Single().position;
        Assert.InRange(rock.x, -2, 2);
        Assert.InRange(rock.y, 9.5f, 10.5f);
        Assert.InRange(rock.z, -1, 1);

        spawner.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Engine.Steps(130);
        // Once the player is inside, no further obstacle comes in another 130 frames.
        Assert.Single(spawner.transform.Cast<Transform>());
    }

    [Fact]
    public void ObstacleSlidesAfterLanding_PushesThePlayer_ThenExpires()
    {
        BoxCollider wall = Add<BoxCollider>("Pared");
        wall.gameObject.tag = "Pared 3";
        GameObject prefab = Engine.Prefab("Obstaculo");
        prefab.AddComponent<BoxCollider>();
        Obstaculo original = prefab.AddComponent<Obstaculo>();
        Engine.Set(original, "velocidad", 3f);
        Engine.Set(original, "tiempoVida", 2f);
        Engine.Set(original, "fuerzaEmpuje", 100f);
        Obstaculo rock = Object.Instantiate(original, new Vector3(1, 0.5f, 5), Quaternion.identity);
        Engine.Steps(2);
        // The collision with the tagged wall is ignored from the start, and before landing the
        // rock does not slide.
        Assert.True(Physics.GetIgnoreCollision(rock.GetComponent<Collider>(), wall));
        Assert.Equal(5, rock.transform.position.z);

        rock.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = Engine.Find("Ground") });
        Engine.Steps(30);
        // Speed 3 over 30 frames moved it 1.5 toward −z, from 5 to 3.5, so those frames come to
        // half a second.
        Assert.Equal(3.5f, rock.transform.position.z, 2);
        rock.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = player.gameObject });
        // The player, at −x and −z of the rock, is knocked up and away along those signs.
        Assert.True(Velocity(player).y > 0 && Velocity(player).x < 0 && Velocity(player).z < 0);
        // At that rate the 2-second lifetime has run out by here, so the rock is destroyed.
        Engine.Steps(90);
        Assert.True(rock == null);
    }

    [Fact]
    public void CorrectDoorFreezesThePlayerAndLoadsTheNextLevel()
    {
        Add<SceneLoader>("SceneLoader");
        Puerta door = Add<Puerta>("Puerta");
        Engine.Set(door, "EsCorrecta", true);
        // The step lets the door run its start-up before it is used.
        Engine.Step();
        Assert.True(door.Interact());
        // A correct door freezes the player at once; the scene changes a frame later.
        Assert.False(player.PuedeMoverse);
        Engine.Step();
        Assert.Equal("LevelIntermedio2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DoorRules_SecondUseDuringTransitionRefused_WrongDoorRestartsTheLevel()
    {
        Add<SceneLoader>("SceneLoader");
        Engine.Set(Add<SceneTransitionManager>("Transicion"), "panelFundido", Add<CanvasGroup>("Fundido"));
        Puerta right = Add<Puerta>("Correcta");
        Engine.Set(right, "EsCorrecta", true);
        Puerta wrong = Add<Puerta>("Incorrecta");
        CinemachineCamera other = Add<CinemachineCamera>("Otra");
        Engine.Step();
        // Recorded after the first frame as the place a wrong door sends the player back to.
        Vector3 start = player.transform.position;
        manager.CambioCamara(other);
        manager.GenerarObstaculos = false;
        player.transform.position = new Vector3(7, 3, 9);

        // The wrong door undoes the changes above: the player is back at start, the initial camera
        // has priority again and obstacles are on again.
        Assert.True(wrong.Interact());
        Assert.Equal(start, player.transform.position);
        Assert.Equal((1, 0), (camaraInicial.Priority, other.Priority));
        Assert.True(manager.GenerarObstaculos);

        Assert.True(right.Interact());
        // With the transition under way, a second use of the correct door is refused.
        Assert.False(right.Interact());
    }

    [Theory]
    [InlineData("LevelIntermedio1", "LevelIntermedio2")]
    [InlineData("LevelIntermedio2", "LevelIntermedio3")]
    [InlineData("LevelIntermedio3", "BossLevel")]
    [InlineData("StartLevel", "StartLevel")]
    public void DoorRules_NextSceneFollowsTheFixedOrder(string scene, string next)
    {
        // Resets over the constructor's scene so the door reads the scene named here; a name
        // outside the sequence maps to itself.
        Engine.Reset(scene);
        Assert.Equal(next, Add<Puerta>("Puerta").GetNextScene());
    }

    [Fact]
    public void CameraZoneGivesItsCameraPriority()
    {
        CinemachineCamera camera = Add<CinemachineCamera>("Camara2");
        CambioCamara zone = Add<CambioCamara>("Zona");
        Engine.Set(zone, "cinemachineCamera", camera);
        Engine.Step();
        zone.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        // Entering the zone gives its camera priority 1 and drops the initial one to 0.
        Assert.Equal((0, 1), (camaraInicial.Priority, camera.Priority));
    }
}
