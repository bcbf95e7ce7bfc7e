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
        Assert.Equal(new Vector3(8, 0, 0), Velocity(player) with { y = 0 });
        Assert.Equal(0, player.transform.rotation.eulerAngles.y, 3);
        Assert.Equal("Walk_Front", State(player));

        Move(player, -1, 1);
        Engine.Step();
        Assert.Equal(-8 / (float)System.Math.Sqrt(2), Velocity(player).x, 3);
        Assert.Equal(Velocity(player).z, -Velocity(player).x, 3);
        Assert.Equal(180, player.transform.rotation.eulerAngles.y, 3);
        Assert.Equal("Walk_Back", State(player));

        Move(player, 0, 0);
        Engine.Step();
        Assert.Equal("Idle_Back", State(player));
    }
}
