using PlayerData;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>Tests that start from the hub as the start loads it, past its loading wait.</summary>
public abstract class HubTest : SceneTest
{
    protected readonly Player pad = ReInput.players.GetPlayer(0);

    protected HubTest()
    {
        PlayerDataManager.coopMode = false;
        Hub.Load();
        Engine.Step(60);
    }

    protected PlayerController Player => PlayersManagementSystem.instance.GetPlayerController(0);

    protected void Press(string action)
    {
        pad.SetActionState(action, true, 1f);
        Engine.Step(1);
        pad.SetActionState(action, false, 0f);
        Engine.Step(1);
    }
}

public class PlayersTests : HubTest
{
    [Fact]
    public void PlayersAreSpawnedAndFoundByNumber()
    {
        Assert.Equal(1, PlayersManagementSystem.instance.playerCount);
        Assert.Equal(0, Player.playerNum);
        Assert.Same(Player.gameObject, PlayersManagementSystem.instance.GetPlayerManager(0).gameObject);
        Assert.True(Player.isAlive);
    }

    [Fact]
    public void MovingInputMovesThePlayer()
    {
        Vector3 start = Player.transform.position;
        pad.SetActionState(7, false, 1f);
        Engine.Step(25);
        pad.SetActionState(7, false, 0f);
        Engine.Step(2);
        Vector3 moved = Player.transform.position;
        Engine.Step(10);

        Assert.True(moved.x - start.x > 1f);
        Assert.Equal(start.z, moved.z, 3);
        Assert.Equal(moved, Player.transform.position);
    }

    [Fact]
    public void AttackOpensTheSwordsHitWindowAndClosesIt()
    {
        bool opened = false;
        pad.SetActionState("Melee", true, 1f);
        Engine.Step(1);
        pad.SetActionState("Melee", false, 0f);
        for (int i = 0; i < 30; i++)
        {
            Engine.Step(1);
            opened |= Player.swordHitDetector.isAttacking;
        }
        Engine.Step(30);

        Assert.True(opened);
        Assert.False(Player.swordHitDetector.isAttacking);
        Assert.False(Player.GetIsAttacking());
    }

    [Fact]
    public void DashWaitsForItsCooldown()
    {
        pad.SetActionState(6, false, 1f);
        float z0 = Player.transform.position.z;
        Press("Dash");
        Engine.Step(15);
        float z1 = Player.transform.position.z;
        pad.SetActionState(6, false, 0f);
        Press("Dash");
        Engine.Step(15);
        float z2 = Player.transform.position.z;
        Engine.Step((int)(Player.dashCooldown / 0.02f));
        Press("Dash");
        Engine.Step(15);

        Assert.True(z1 - z0 > 1f);
        Assert.Equal(z1, z2, 3);
        Assert.True(Player.transform.position.z - z2 > 1f);
    }
}
