using DungeonData;
using PlayerData;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A new game: the hub's title, its Start into the tutorial's scene, the tutorial's portal into the run, back to the hub.</summary>
public class TutorialTests : SceneTest
{
    readonly Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);

    void Push(string action)
    {
        pad.SetActionState(action, true, 1f);
        Engine.Step(1);
        pad.SetActionState(action, false, 0f);
        Engine.Step(2);
    }

    void StepUntil(System.Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++) Engine.Step(1);
        Assert.True(done());
    }

    [Fact]
    public void ANewGameFromTheTitleGoesThroughTheTutorialAndItsPortalToTheHubWithTheTutorialSaved()
    {
        PlayerDataManager.coopMode = false;
        TutorialScene.Register();
        DungeonScene.Register();
        Hub.Load(showTitle: true);
        StepUntil(() => UI_Manager.instance.atTitle);

        UI_Manager.instance.TutorialCheck();     // the title's Start button
        StepUntil(() => SceneManager.GetActiveScene().buildIndex == TutorialScene.BuildIndex && PlayersManagementSystem.instance);
        Engine.Step(100);
        Assert.NotNull(TutorialManager.Get);
        Transform player = PlayersManagementSystem.instance.GetPlayerController(0).transform;
        pad.SetActionState(6, false, 1f);       // up the room to its portal
        for (int i = 0; i < 300 && player.position.z < TutorialScene.PortalPos.z - 1; i++) Engine.Step(1);
        pad.SetActionState(6, false, 0f);
        Engine.Step(5);
        Push("Interact");
        Assert.True(PlayerDataManager.instance.Data.TutorialCompleted);

        StepUntil(() => LocalDungeonData.instance && LocalDungeonData.instance.DungeonBuildComplete);    // the run's first floor
        PlayersManagementSystem.instance.GetPlayerManager(0).Death();
        StepUntil(() => EndGame.EndGameManager.instance.UI.ContinuePrompt.activeSelf);
        Push("Submit");
        Assert.Equal(Hub.BuildIndex, SceneManager.GetActiveScene().buildIndex);
        GameData saved = ScriptableObject.CreateInstance<GameData>();
        saved.LoadData();
        Assert.True(saved.TutorialCompleted);
    }
}
