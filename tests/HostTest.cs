/*
 * Base of the test classes: each constructor resets the shared static engine to the named scene
 * and adds a main camera, and static helpers build ground, a fully wired player and an audio
 * manager, write input, and read back velocity and animation state. Parallel test runs are turned
 * off for the assembly because every test works on that one static engine.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: each test gets a fresh scene with a main camera, and builds the objects
/// a scene would hold, with their serialized fields set.
/// </summary>
public abstract class HostTest
{
    protected static readonly InputAction.CallbackContext Performed = new InputAction.CallbackContext { performed = true };
    protected static readonly InputAction.CallbackContext Canceled = new InputAction.CallbackContext { canceled = true };

    protected HostTest(string scene = "StartLevel")
    {
        Engine.Reset(scene);
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 1, -10);
    }

    protected static T Add<T>(string name, Vector3 position = default) where T : Component, new()
    {
        GameObject g = new GameObject(name);
        // The position is set before the component is added, so the object is already in place
        // when the engine wakes it.
        g.transform.position = position;
        return g.AddComponent<T>();
    }

    protected static BoxCollider Ground(Vector3 center, Vector3 size)
    {
        BoxCollider ground = Add<BoxCollider>("Ground", center);
        ground.gameObject.layer = LayerMask.NameToLayer("Ground");
        ground.size = size;
        return ground;
    }

    /// <summary>
    /// A player standing on ground whose top is at y = 0, with its feet (the ground check) at y = 0.
    /// </summary>
    protected static PlayerController Player(Vector3 position = default)
    {
        // The box is 1 high and centred at y −0.5, so its top is at y 0; every call lays another
        // object named "Ground".
        Ground(new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
        GameObject g = new GameObject("Player") { tag = "Player" };
        // Lifting the body by 0.5 and putting the check 0.5 below it puts the feet at the given y.
        g.transform.position = position + new Vector3(0, 0.5f, 0);
        g.AddComponent<BoxCollider>();
        g.AddComponent<Rigidbody>();
        g.AddComponent<Animator>();
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<PlayerInput>();
        GameObject check = new GameObject("GroundCheck");
        check.transform.SetParent(g.transform);
        check.transform.localPosition = new Vector3(0, -0.5f, 0);
        PlayerController player = g.AddComponent<PlayerController>();
        Engine.Set(player, "groundCheck", check.transform);
        Engine.Set(player, "groundLayer", (LayerMask)LayerMask.GetMask("Ground"));
        Engine.Set(player, "groundWhenHurtLayer", (LayerMask)LayerMask.GetMask("Ground"));
        Engine.Set(player, "hurtTime", 0.5f);
        TextMeshPro text = Add<TextMeshPro>("OverHeadMsg");
        text.gameObject.SetActive(false);
        Engine.Set(g.AddComponent<PlayerInteract>(), "OverHeadMsg", text);
        return player;
    }

    /// <summary>
    /// The move's x and z go in as the Vector2's x and y.
    /// </summary>
    protected static void Move(PlayerController player, float x, float z) => player.GetComponent<PlayerInput>().actions["Move"].value = new Vector2(x, z);

    protected static Vector3 Velocity(Component c) => c.GetComponent<Rigidbody>().linearVelocity;

    protected static string State(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;

    protected static AudioManager Audio()
    {
        AudioManager audio = Add<AudioManager>("AudioManager");
        audio.bgmSource = audio.gameObject.AddComponent<AudioSource>();
        audio.sfxSource = audio.gameObject.AddComponent<AudioSource>();
        // The effect template is a prefab named SFX, so its copies are the "SFX(Clone)" objects
        // tests look for.
        Engine.Set(audio, "soundFXObject", Engine.Prefab("SFX").AddComponent<AudioSource>());
        return audio;
    }
}
