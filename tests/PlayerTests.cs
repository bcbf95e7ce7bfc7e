/*
 * Checks PlayerController movement, jumping and hurt rules on a player made by HostTest. Input is
 * fed through the Move, Performed and Canceled helpers or by direct calls. One or more engine
 * steps then run, and velocity, facing and the animator state name are read back.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : HostTest
{
    [Fact]
    public void MovesWithTheMoveActionFacingAndAnimatingByDirection()
    {
        PlayerController player = Player();
        Move(player, 1, 0);
        Engine.Step();
        // Ground speed is 8 along the input; y is zeroed so only horizontal motion is compared.
        Assert.Equal(new Vector3(8, 0, 0), Velocity(player) with { y = 0 });
        Assert.Equal(0, player.transform.rotation.eulerAngles.y, 3);
        Assert.Equal("Walk_Front", State(player));

        Move(player, -1, 1);
        Engine.Step();
        // Diagonal input is normalised: (-1, 1) at speed 8 gives x = -8/√2 ≈ -5.657 and z =
        // +5.657.
        Assert.Equal(-8 / (float)System.Math.Sqrt(2), Velocity(player).x, 3);
        Assert.Equal(Velocity(player).z, -Velocity(player).x, 3);
        // Input with positive z turns the player to 180 degrees and picks the back animation.
        Assert.Equal(180, player.transform.rotation.eulerAngles.y, 3);
        Assert.Equal("Walk_Back", State(player));

        Move(player, 0, 0);
        Engine.Step();
        // With no input the idle state keeps the last facing, here back.
        Assert.Equal("Idle_Back", State(player));
    }

    [Fact]
    public void MovementRules_AirborneFasterFallCappedFrozenStill()
    {
        PlayerController player = Player();
        Move(player, 1, 0);
        player.transform.position = new Vector3(0, 5, 0);
        Engine.Steps(120);
        // After 120 airborne steps horizontal speed is 9.6, which is 1.2 times the ground speed of
        // 8, and the fall is capped at -30.
        Assert.Equal(9.6f, Velocity(player).x, 3);
        Assert.Equal(-30, Velocity(player).y, 3);
        Assert.Equal("Fall_Front", State(player));

        player.PuedeMoverse = false;
        // With PuedeMoverse false, one step zeroes horizontal velocity even though the move input
        // is still held.
        Engine.Step();
        Assert.Equal(0, Velocity(player).x);
    }

    [Fact]
    public void JumpsFromTheGroundWithItsSound()
    {
        PlayerController player = Player();
        Audio();
        // The jump sound is played through an audio source on an object named SFX(Clone), so the
        // Audio helper runs first.
        Engine.Set(player, "JumpSound", new AudioClip { name = "jump", length = 0.3f });
        Engine.Step();
        player.Jump(Performed);
        Assert.Equal(8, Velocity(player).y);
        Assert.True(Engine.Find("SFX(Clone)").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void JumpRules_RefusedInTheAirOrHurt_ReleaseCutsTheRise()
    {
        PlayerController player = Player();
        Engine.Step();
        // Hurt blocks the jump: vertical velocity stays below zero after the press.
        player.Hurt();
        player.Jump(Performed);
        Assert.True(Velocity(player).y < 0);

        player.transform.position = new Vector3(0, 5, 0);
        player.GetComponent<Rigidbody>().linearVelocity = new Vector3(0, 8, 0);
        // Starting airborne at vertical velocity 8, one step leaves 7; the press is then refused,
        // so 7 remains.
        Engine.Step();
        player.Jump(Performed);
        Assert.Equal(7, Velocity(player).y, 3);
        player.Jump(Canceled);
        // Releasing the button while rising cuts the rise to a quarter: 7 becomes 1.75.
        Assert.Equal(1.75f, Velocity(player).y, 3);
    }

    [Fact]
    public void KnockbackSetsVelocityAndHurtIgnoresInput()
    {
        PlayerController player = Player();
        Move(player, 1, 0);
        Engine.Step();
        // Knockback replaces the whole velocity with direction times force, dropping the held x
        // input.
        player.EstablecerEmpujeDireccion(10, Vector3.up);
        Assert.Equal(new Vector3(0, 10, 0), Velocity(player));
        Engine.Step();
        // While hurt, move input is ignored and the state is Hurt_Ground on the ground, or
        // Hurt_Fall once in the air.
        Assert.Equal(0, Velocity(player).x);
        Assert.Equal("Hurt_Ground", State(player));

        player.transform.position = new Vector3(0, 5, 0);
        Engine.Step();
        Assert.Equal("Hurt_Fall", State(player));
    }

    [Fact]
    public void HurtRules_KnockbackRefusedUnlessForced_ExcludedLayersClearedAfter()
    {
        PlayerController player = Player();
        Engine.Step();
        player.EstablecerEmpujeDireccion(10, Vector3.right);
        // A second knockback during the hurt window is refused unless the third argument forces
        // it, which then sets x to -5.
        player.EstablecerEmpujeDireccion(5, Vector3.left);
        Assert.Equal(10, Velocity(player).x);
        player.EstablecerEmpujeDireccion(5, Vector3.left, true);
        Assert.Equal(-5, Velocity(player).x);

        player.GetComponent<Rigidbody>().excludeLayers = LayerMask.GetMask("Enemy");
        // Excluded collision layers stay set after 25 steps and are cleared by 35, when the player
        // can be hurt again.
        Engine.Steps(25);
        Assert.NotEqual(0, (int)player.GetComponent<Rigidbody>().excludeLayers);
        Engine.Steps(10);
        Assert.Equal(0, (int)player.GetComponent<Rigidbody>().excludeLayers);
        Assert.True(player.CanBeHurted());
    }
}
