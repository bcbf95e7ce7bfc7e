/*
 * Plays the boss level through the shared static engine. The constructor builds the boss with two
 * hands, head and health slider, the level manager with every field it reads, the player and the
 * audio manager, then runs one frame so their start-up code has run. Tests start the fight through
 * the trigger or the manager, steer the boss by writing its private fields and animator state, and
 * produce hand collisions by sending collision messages to the right hand. They cover the start,
 * hand homing and attack cycles, attack choice, pushes and damage, and the ending through to the
 * menu.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BossTests : HostTest
{
    static readonly Vector3 HandRHome = new Vector3(-13.5f, 3.5f, 9.5f);

    readonly PlayerController player;
    readonly AudioManager audio;
    readonly BossController boss;
    readonly BossHand handR;
    readonly GameObject head;
    readonly Slider slider;
    readonly Animator entrance;
    readonly GameObject finish;
    readonly GameObject bossUI;
    readonly GameObject winUI;
    readonly CinemachineConfiner3D confiner;
    readonly BoxCollider zone;
    readonly BossLevelManager manager;

    public BossTests() : base("BossLevel")
    {
        player = Player(new Vector3(5, 0, 3));
        audio = Audio();
        // The boss is created before the hands because Hand wires it in as their owner.
        boss = Add<BossController>("Boss");
        boss.gameObject.AddComponent<Animator>().Play("Spawn");
        handR = Hand("ManoR", new Vector3(-13.5f, 0, 9.5f));
        head = new GameObject("Lanzon") { tag = "BossHead" };
        // Parented to the boss so the death test can see it let go: its parent is null once the
        // boss has died.
        head.transform.SetParent(boss.transform);
        head.transform.position = new Vector3(0, 8, 10);
        slider = Add<Slider>("HP");
        Engine.Set(boss, "BossHandR", handR.GetComponent<Rigidbody>());
        Engine.Set(boss, "BossHandL", Hand("ManoL", new Vector3(13.5f, 0, 9.5f)).GetComponent<Rigidbody>());
        Engine.Set(boss, "Lanzon", head.transform);
        Engine.Set(boss, "HPSlider", slider);

        entrance = Add<Animator>("Entrada");
        finish = Add<FinishTrigger>("FinishTrigger").gameObject;
        bossUI = new GameObject("BossUI");
        winUI = new GameObject("WinUI");
        foreach (GameObject g in new[] { finish, bossUI, winUI })
        {
            g.SetActive(false);
        }
        confiner = Add<CinemachineCamera>("CM").gameObject.AddComponent<CinemachineConfiner3D>();
        zone = Add<BoxCollider>("ZonaBoss");
        manager = Add<BossLevelManager>("BossLevelManager");
        var fields = new Dictionary<string, object>
        {
            ["Boss"] = boss.GetComponent<Animator>(), ["Entrance"] = entrance, ["FinishTrigger"] = finish, ["BossUI"] = bossUI,
            ["WinUI"] = winUI, ["cinemachine"] = confiner.GetComponent<CinemachineCamera>(), ["CameraZoneBoss"] = zone,
            ["WinSound"] = Clip("win"), ["BossMusicIntro"] = Clip("intro"), ["BossMusic"] = Clip("music"),
        };
        foreach (var field in fields)
        {
            Engine.Set(manager, field.Key, field.Value);
        }
        // One frame lets every object run its start-up before any test acts.
        Engine.Step();
    }

    BossHand Hand(string name, Vector3 position)
    {
        BossHand hand = Add<BossHand>(name, position);
        hand.gameObject.layer = LayerMask.NameToLayer("Enemy");
        Engine.Set(hand, "rb", hand.gameObject.AddComponent<Rigidbody>());
        Engine.Set(hand, "BossOwner", boss);
        return hand;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name, length = 1 };

    /// <summary>
    /// Forcing Idle skips the Spawn animation, so the frame stepped here is one where the boss can
    /// already pick an attack.
    /// </summary>
    void StartAtIdle()
    {
        manager.StartBossFight();
        boss.GetComponent<Animator>().Play("Idle");
        Engine.Step();
    }

    void Touch(string message, GameObject other) => handR.gameObject.SendMessage(message, new Collision { gameObject = other });

    [Fact]
    public void BossTriggerStartsTheFight()
    {
        BossTrigger trigger = Add<BossTrigger>("BossTrigger");
        Assert.Equal(0, entrance.speed);
        Assert.True(trigger.Interact());
        Assert.Equal((1f, 1f), (boss.GetComponent<Animator>().speed, entrance.speed));
        Assert.True(boss.BossActive);
        Assert.Same(zone, confiner.BoundingVolume);
        Assert.True(bossUI.activeSelf);
        Assert.Equal("intro", audio.bgmSource.clip.name);
        Assert.Equal(new Vector3(0, 0.5f, 0), player.playerRespawnPoint);
        // Destroy lands at the end of the frame, so only after this step does the used trigger
        // equal null.
        Engine.Step();
        Assert.True(trigger == null);
    }

    [Fact]
    public void BossTriggerWithoutManagerRefusesAndStays()
    {
        BossTrigger trigger = Add<BossTrigger>("BossTrigger");
        Object.Destroy(manager.gameObject);
        // The manager's destruction only lands at the end of this frame, so afterwards the trigger
        // finds no manager.
        Engine.Step();
        Assert.False(trigger.Interact());
        Engine.Step();
        Assert.False(trigger == null);
    }

    [Fact]
    public void BossBringsHandsHomeThenAttacksAndCoolsDown()
    {
        manager.StartBossFight();
        Engine.Step();
        // One frame after the start the hand has left y = 0 but not yet reached its home height of
        // 3.5.
        Assert.InRange(handR.transform.position.y, 0.01f, 3.4f);
        boss.GetComponent<Animator>().Play("Idle");
        Engine.Step();
        Assert.Equal("music", audio.bgmSource.clip.name);
        Assert.True(Engine.Get<bool>(boss, "attacking"));
        // Up to 1200 frames are allowed for one attack to finish; the loop stops as soon as it
        // does.
        for (int i = 0; i < 1200 && Engine.Get<bool>(boss, "attacking"); i++)
        {
            Engine.Step();
        }
        Assert.False(Engine.Get<bool>(boss, "attacking"));
        Assert.True(Engine.Get<float>(boss, "cooldownTimer") > 0);
    }

    [Fact]
    public void AttackRules_ChosenByHP_StompWhenOnTheHead()
    {
        StartAtIdle();
        int[] Attacks()
        {
            HashSet<int> seen = new HashSet<int>();
            // Each of the 80 rounds clears the attack flags so the boss picks afresh on the next
            // frame; the set of picks comes back sorted.
            for (int i = 0; i < 80; i++)
            {
                Engine.Set(boss, "attacking", false);
                Engine.Set(boss, "attackPhase", 0);
                Engine.Step();
                seen.Add(Engine.Get<int>(boss, "currentAttack"));
            }
            return seen.OrderBy(a => a).ToArray();
        }
        // At full health only attacks 0 and 1 occur; health 2 adds attack 2 and health 1 adds
        // attack 3.
        Assert.Equal(new[] { 0, 1 }, Attacks());
        Engine.Set(boss, "currentHP", 2f);
        Assert.Equal(new[] { 0, 1, 2 }, Attacks());
        Engine.Set(boss, "currentHP", 1f);
        Assert.Equal(new[] { 0, 1, 2, 3 }, Attacks());
        // Standing at y 12 above the head at (0, 8, 10) limits the boss to attack 0 alone.
        player.transform.position = new Vector3(0, 12, 10);
        Assert.Equal(new[] { 0 }, Attacks());
    }

    [Fact]
    public void ArmedHandPushesThePlayerAndHurtsTheBossOncePerHurt()
    {
        handR.SetCanHit(true);
        player.transform.position = handR.transform.position + new Vector3(2, 0, -2);
        Touch("OnCollisionEnter", player.gameObject);
        // The player stands at +x and −z of the hand, so the push goes up and away along those
        // signs.
        Assert.True(Velocity(player).y > 0 && Velocity(player).x > 0 && Velocity(player).z < 0);
        Assert.Equal(LayerMask.GetMask("Enemy"), (int)player.GetComponent<Rigidbody>().excludeLayers);

        handR.SetCanDamageBoss(true);
        Touch("OnCollisionEnter", head);
        // One hit takes health from 3 to 2, so the slider reads 2/3 to three decimals.
        Assert.Equal(2f / 3, slider.value, 3);
        Assert.Equal("Hurt", State(boss));
        Assert.Equal(1.5f, Engine.Get<float>(boss, "handsSpeed"), 3);
        handR.SetCanDamageBoss(true);
        // Re-armed and touching again while the boss is still Hurt, the hand must not hurt it a
        // second time.
        Touch("OnCollisionStay", head);
        Assert.Equal(2f / 3, slider.value, 3);
    }

    [Fact]
    public void HandRules_RiderNotPushed_GroundDisarms()
    {
        Vector3 before = Velocity(player);
        handR.SetCanHit(true);
        // A player parented to the hand is riding it, so even an armed hand leaves its velocity
        // alone.
        player.transform.SetParent(handR.transform);
        Touch("OnCollisionStay", player.gameObject);
        Assert.Equal(before, Velocity(player));

        player.transform.SetParent(null);
        // Touching the ground disarms the hand, so the next touch on the player pushes nothing.
        Touch("OnCollisionEnter", Engine.Find("Ground"));
        Touch("OnCollisionEnter", player.gameObject);
        Assert.Equal(before, Velocity(player));
    }

    [Fact]
    public void BossDeathEndsTheFight_FinishWinsAndMenuLoadsStart()
    {
        StartAtIdle();
        Engine.Set(boss, "currentHP", 1f);
        boss.Damage();
        Assert.Equal("Death", State(boss));
        Assert.Null(audio.bgmSource.clip);
        // 600 frames give the death sequence time to release the head and swap the boss UI for the
        // finish trigger.
        Engine.Steps(600);
        Assert.Null(head.transform.parent);
        Assert.False(bossUI.activeSelf);
        Assert.True(finish.activeSelf);

        Assert.True(finish.GetComponent<FinishTrigger>().Interact());
        Assert.True(winUI.activeSelf);
        Assert.True(Engine.Find("SFX(Clone)").GetComponent<AudioSource>().isPlaying);
        Add<SceneLoader>("SceneLoader");
        manager.GoToMenu();
        // The scene load lands at the end of the frame, so the active scene changes only after
        // this step.
        Engine.Step();
        Assert.Equal("StartLevel", SceneManager.GetActiveScene().name);
    }
}
