/*
 * Gives the hub tests a shared base that loads the hub for a single player, then checks spawning,
 * movement, melee, the dash cooldown and a co-op join. Tests set the Rewired pad's action states,
 * step the engine and read results from the controllers, managers and HUD.
 */
using PlayerData;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>Tests that start from the hub as the start loads it, past its loading wait.</summary>
public abstract class HubTest : SceneTest
{
    /// <summary>
    /// Player 0's input; tests set its action states directly instead of using a real device.
    /// </summary>
    protected readonly Player pad = ReInput.players.GetPlayer(0);

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a hub loaded afresh and
    /// stepped 60 times.
    /// </summary>
    protected HubTest()
    {
        // Co-op is turned off before the load, so only player 0 is spawned.
        PlayerDataManager.coopMode = false;
        Hub.Load();
        Engine.Step(60);
    }

    protected PlayerController Player => PlayersManagementSystem.instance.GetPlayerController(0);

    /// <summary>
    /// Holds the action for one step, then releases it for one step.
    /// </summary>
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
        // Action 7 at full positive value: the asserts show it moves the player along +x and not
        // along z.
        pad.SetActionState(7, false, 1f);
        Engine.Step(25);
        pad.SetActionState(7, false, 0f);
        Engine.Step(2);
        Vector3 moved = Player.transform.position;
        // Ten more steps with the stick at rest must leave the player where it stopped, with no
        // drift after release.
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
        // Sampled every step, because the hit window opens and closes within these 30 steps.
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
        // Action 6 is held so the first dash goes along +z.
        pad.SetActionState(6, false, 1f);
        float z0 = Player.transform.position.z;
        Press("Dash");
        Engine.Step(15);
        float z1 = Player.transform.position.z;
        // With action 6 released, the second dash falls inside the cooldown and z must not change.
        pad.SetActionState(6, false, 0f);
        Press("Dash");
        Engine.Step(15);
        float z2 = Player.transform.position.z;
        // The cooldown divided by the step length gives the steps to wait. The cast truncates, but
        // the earlier 15-step waits and Press's own steps already put the third dash past the
        // cooldown.
        Engine.Step((int)(Player.dashCooldown / Engine.FrameStep));
        Press("Dash");
        Engine.Step(15);

        Assert.True(z1 - z0 > 1f);
        Assert.Equal(z1, z2, 3);
        Assert.True(Player.transform.position.z - z2 > 1f);
    }

    [Fact]
    public void CoopsSecondPlayerArrivesWithFullHealthAndItsHudAndMovesAndAttacks()
    {
        PlayersManagementSystem.instance.StartCoop();     // the co-op NPC's yes
        Engine.Step(10);
        PlayerController second = PlayersManagementSystem.instance.GetPlayerController(1);
        UI.PlayerUI hud = UI.UI_Manager.instance.PlayerUI[1];
        // The second player's HUD shows full health of 4, is fully visible, and has one charge
        // ready.
        Assert.Equal("4/4", hud.HealthText.text);
        Assert.Equal(1, hud._Canvas.alpha);
        Assert.Equal(1, PlayersManagementSystem.instance.GetPlayerManager(1).GetChargesAvailable());

        Player pad2 = ReInput.players.GetPlayer(1);
        Vector3 start = second.transform.position;
        pad2.SetActionState(6, false, 1f);      // up and left, into the portal's reach: its button shows over player 2
        pad2.SetActionState(7, false, -1f);
        // Walks until z reaches 8 or 300 steps pass.
        for (int i = 0; i < 300 && second.transform.position.z < 8; i++) Engine.Step(1);
        pad2.SetActionState(6, false, 0f);
        pad2.SetActionState(7, false, 0f);
        bool attacked = false;
        pad2.SetActionState("Melee", true, 1f);
        Engine.Step(1);
        pad2.SetActionState("Melee", false, 0f);
        // Each check runs before its step, so the first one sees the state right after the press
        // step.
        for (int i = 0; i < 30; i++, Engine.Step(1)) attacked |= second.swordHitDetector.isAttacking;

        Assert.True(second.transform.position.z - start.z > 5f);
        Assert.True(attacked);
        Assert.Equal(1, second.ButtonUI.alpha);
    }
}
