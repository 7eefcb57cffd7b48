/*
 * Plays a new single-player game end to end on the pad: the hub loads at its title, Start leads
 * into the tutorial scene, the player melees the dummy, uses the beam and walks to the portal into
 * the first dungeon floor. There the player's death is forced, the end-game prompt is confirmed
 * back to the hub, and the save is read back. Analytics timings are checked against real time
 * measured around each action, so the order of timers and steps counts.
 */
using DungeonData;
using PlayerData;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A new game: the hub's title, its Start into the tutorial's scene (its dummy, the laser), the tutorial's portal into the run, back to the hub.</summary>
public class TutorialTests : SceneTest
{
    /// <summary>
    /// Player 0 in Rewired; the helpers below drive it by setting action states directly rather
    /// than through a device.
    /// </summary>
    readonly Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);

    /// <summary>
    /// Holds an action for one step, releases it, then steps twice more before the caller checks
    /// results.
    /// </summary>
    void Push(string action)
    {
        pad.SetActionState(action, true, 1f);
        Engine.Step(1);
        pad.SetActionState(action, false, 0f);
        Engine.Step(2);
    }

    /// <summary>
    /// Steps one frame at a time until the condition holds, giving up after 2000 steps; the final
    /// assert fails the test if it never held.
    /// </summary>
    void StepUntil(System.Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++) Engine.Step(1);
        Assert.True(done());
    }

    [Fact]
    public void ANewGameGoesThroughTheTutorialToTheFirstFloorAtFullHealthWithItsStepsAndTheRunsDeathInTheAnalytics()
    {
        PlayerDataManager.coopMode = false;
        TutorialScene.Register();
        DungeonScene.Register();
        Hub.Load(showTitle: true);
        StepUntil(() => UI_Manager.instance.atTitle);

        UI_Manager.instance.TutorialCheck();     // the title's Start button
        // Waits both for the tutorial's build index and for the players' system to exist, since
        // the scene switch alone does not mean players are spawned.
        StepUntil(() => SceneManager.GetActiveScene().buildIndex == TutorialScene.BuildIndex && PlayersManagementSystem.instance);
        // Timings are real time, so the reference is taken now, before the 100 settling steps, and
        // the melee and beam times below are measured from it.
        float tutorialStart = Time.realtimeSinceStartup;
        Engine.Step(100);
        Assert.NotNull(TutorialManager.Get);
        AnalyticsData analytics = PlayerDataManager.instance.Analytics;
        Transform player = PlayersManagementSystem.instance.GetPlayerController(0).transform;
        Program.WalkTo(pad, TutorialScene.DummyPos - new Vector3(0, 0, 1.5f));
        // Action 6 is given a value of 1 with no pressed state, read as an axis; one step of it
        // turns the player toward the dummy.
        pad.SetActionState(6, false, 1f);       // faces the dummy
        Engine.Step(1);
        pad.SetActionState(6, false, 0f);
        // Elapsed time just before the melee press; the recorded TimeToMelee must land between
        // this and 0.4 seconds later.
        float melee = Time.realtimeSinceStartup - tutorialStart;
        Push("Melee");
        Engine.Step(20);
        Assert.InRange(analytics.TutorialData.TimeToMelee, melee, melee + 0.4f);
        StepUntil(() => PlayersManagementSystem.instance.GetPlayerManager(0).canUseBeam);
        float beam = Time.realtimeSinceStartup - tutorialStart;
        Push("Slam");
        // TimeToBeam counts from the melee, not from the tutorial's start, so the sum of both is
        // compared with the beam press time.
        Assert.InRange(analytics.TutorialData.TimeToMelee + analytics.TutorialData.TimeToBeam, beam, beam + 0.1f);

        pad.SetActionState(6, false, 1f);       // up the room to its portal
        // Walks up the room for at most 300 steps, stopping one unit short of the portal along z.
        for (int i = 0; i < 300 && player.position.z < TutorialScene.PortalPos.z - 1; i++) Engine.Step(1);
        pad.SetActionState(6, false, 0f);
        Engine.Step(5);
        Push("Interact");
        // The flag is set by the portal interaction itself, before the dungeon has loaded.
        Assert.True(PlayerDataManager.instance.Data.TutorialCompleted);

        StepUntil(() => LocalDungeonData.instance && LocalDungeonData.instance.DungeonBuildComplete);    // the run's first floor
        float dungeonStart = Time.realtimeSinceStartup;
        Engine.Step(100);
        PlayerManager manager = PlayersManagementSystem.instance.GetPlayerManager(0);
        // A first floor starts the player at 4 of 4 health, and the HUD text shows the same.
        Assert.Equal((4, 4), (manager.Health, manager.HealthMax));
        Assert.Equal("4/4", UI_Manager.instance.PlayerUI[0].HealthText.text);
        manager.Death();      // as the hit that empties its health calls it
        Assert.Equal(1, analytics.TotalsData.Deaths);
        // Dungeon time must be within 0.05 seconds of the real time since the floor finished
        // building.
        float inRun = Time.realtimeSinceStartup - dungeonStart;
        Assert.InRange(analytics.TotalsData.DungeonTime, inRun - 0.05f, inRun + 0.05f);
        StepUntil(() => EndGame.EndGameManager.instance.UI.ContinuePrompt.activeSelf);
        Push("Submit");
        Assert.Equal(Hub.BuildIndex, SceneManager.GetActiveScene().buildIndex);
        // A fresh GameData reads the save back from this test's own folder, so the flag must have
        // been written, not just held in memory.
        GameData saved = ScriptableObject.CreateInstance<GameData>();
        saved.LoadData();
        Assert.True(saved.TutorialCompleted);
    }
}
