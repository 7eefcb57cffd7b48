/*
 * Tests the hub's UI through UI_Manager on a hub set up by the HubTest base, with pad, Press and
 * Player from that base: HUD health and shield, pause, dialogue, option barks, the loading screen
 * and fast travel. Input is given as Rewired action states held for one step and then released,
 * and each check comes after enough steps for the UI to react. UICoopTests loads its own co-op hub
 * instead and resets the co-op flag afterwards.
 */
using PlayerData;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Line = DialogueManager.ConversationLineData;

/// <summary>The UI from the hub: the HUD, the pause menu, the dialogue box and the loading screen.</summary>
public class UITests : HubTest
{
    /// <summary>
    /// Read anew on each use, since a scene reload replaces the UI_Manager instance; the loading
    /// screen test relies on this.
    /// </summary>
    UI_Manager UI => UI_Manager.instance;

    [Fact]
    public void HudShowsHealthAndShieldAfterTheyChange()
    {
        PlayerManager player = PlayersManagementSystem.instance.GetPlayerManager(0);
        PlayerUI hud = UI.PlayerUI[0];
        PlayerDataManager.instance.Analytics.DungeonStart();   // the floor's damage tally, as a dungeon floor starts it
        Assert.Equal("4/4", hud.HealthText.text);

        player.LoseHealth(1);
        Assert.Equal("3/4", hud.HealthText.text);
        // Fill is health over maximum: 3 of 4 gives 0.75.
        Assert.Equal(0.75f, hud.HealthSlider.fillAmount);

        // Five shield pickups, checked only after 100 steps; the text reads 5/6 and the holder
        // shows four pieces.
        for (int i = 0; i < 5; i++) player.ShieldPickup();
        Engine.Step(100);   // past the hit's invincibility
        Assert.Equal(4, hud.ShieldHolder.childCount);   // four pieces, then a count
        Assert.True(hud.ShieldSlider.activeSelf);
        Assert.Equal("5/6", hud.ShieldText.text);

        player.LoseHealth(1);   // the shield takes the hit
        Engine.Step(100);
        // The second hit, 100 steps after the first, again comes off the shield: health text stays
        // 3/4 while the slider hides and the holder drops to three pieces.
        player.LoseHealth(1);
        Engine.Step(1);
        Assert.False(hud.ShieldSlider.activeSelf);
        Assert.Equal(3, hud.ShieldHolder.childCount);
        Assert.Equal("3/4", hud.HealthText.text);
    }

    [Fact]
    public void PauseOpensOnItsActionAndClosesOnItOrCancel()
    {
        // Pausing stops time with a timeScale of 0 and swaps the pause canvas in for the main one.
        PressPause();
        Assert.Equal(UI_Manager.UIState.Paused, UI.currentState);
        Assert.Equal(1, UI.PauseUI.alpha);
        Assert.Equal(0, UI.MainUI.alpha);
        Assert.Equal(0f, Time.timeScale);

        // The same action closes the menu and restores a timeScale of 1.
        PressPause();
        Assert.Equal(UI_Manager.UIState.None, UI.currentState);
        Assert.Equal(0, UI.PauseUI.alpha);
        Assert.Equal(1f, Time.timeScale);

        PressPause();
        // Cancel closes the pause menu as well.
        Press("Cancel");
        Assert.False(UI.paused);
        Assert.Equal(0, UI.PauseUI.alpha);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ConversationStepsThroughItsLinesOnSubmitAndCallsBackAtTheEnd()
    {
        DialogueManager dialogue = UI._DialogueManager;
        bool ended = false;
        // The callback runs only once the last line is dismissed.
        dialogue.StartConversation(new[] { new Line { Name = "Vernon", Dialogue = "Welcome back." }, new Line { Name = "Frank", Dialogue = "Rest a while." } },
            () => ended = true);
        Engine.Step(2);
        Assert.True(UI.DialogueUp);
        Assert.Equal("Vernon", dialogue.NameText.text);
        Assert.NotEqual("Welcome back.", dialogue.DialogueText.text);   // still typing

        Press("Submit");   // finishes the line
        Assert.Equal("Welcome back.", dialogue.DialogueText.text);
        Press("Submit");   // next line
        Assert.Equal("Frank", dialogue.NameText.text);
        // Thirty steps let the second line type out in full without a Submit.
        Engine.Step(30);
        Assert.Equal("Rest a while.", dialogue.DialogueText.text);
        Assert.False(ended);

        // Submit on the final, fully typed line ends the conversation, runs the callback and takes
        // the dialogue box down.
        Press("Submit");
        Assert.True(ended);
        Assert.False(dialogue.InConversation());
        Assert.False(UI.DialogueUp);
    }

    [Fact]
    public void OptionBarkAnswersTheChoiceMade()
    {
        // Submit on the option selected at the start answers yes.
        Assert.True(Bark(true, moveRight: false));
        Assert.True(UI.DialogueUp);   // a yes leaves the box for the end bark
        UI._DialogueManager.StopDialogue();

        // One move right selects no, which closes the box.
        Assert.False(Bark(true, moveRight: true));
        Assert.False(UI.DialogueUp);
        Assert.False(Bark(false, moveRight: false));   // yes is not on offer to a player unable to pay
    }

    [Fact]
    public void LoadingScreenCoversASceneLoad()
    {
        UI_Manager old = UI;
        // Restart(true) shows the loading canvas at once, before the scene swaps.
        old.Restart(true);
        Assert.Equal(1, old._LoadingCanvas.alpha);
        Assert.Equal(UI_Manager.UIState.Loading, old.currentState);

        Engine.Step(1);
        // Unity's == null is true for the old manager, destroyed within one step.
        Assert.True(old == null);
        Assert.Equal(1, UI._LoadingCanvas.alpha);   // the new scene's screen takes over

        // By 60 steps the new scene's loading screen has faded and the state is back to None.
        Engine.Step(60);
        Assert.Equal(0, UI._LoadingCanvas.alpha);
        Assert.Equal(UI_Manager.UIState.None, UI.currentState);
    }

    [Fact]
    public void FastTravelTakesThePlayerToEachHubPlace()
    {
        // Each name in HubTPLocation is both the argument to HubTeleportTo and, except Hub, the
        // name of the scene object the player should land on.
        foreach (string place in System.Enum.GetNames(typeof(UI_Manager.HubTPLocation)))
        {
            Press("Recall");
            Assert.Equal(UI_Manager.UIState.HubTeleport, UI.currentState);
            UI.HubTeleportTo(place);    // the place's button
            Engine.Step(60);

            // The Hub entry lands at the object named Square.
            Vector3 spot = GameObject.Find(place == "Hub" ? "Square" : place).transform.position;
            // Distance from the spot must be zero to one decimal place after the 60 steps.
            Assert.Equal(0f, Vector3.Distance(spot, Player.transform.position), 1);
            // The camera fade has cleared and no cutscene is left running before the next Recall.
            Assert.Equal(0, UI._CameraFade.FadeCanvas.alpha);
            Assert.False(UI.inCutscene);
        }
    }

    /// <summary>
    /// Presses action 8 by its id for one step, then releases it and steps once more.
    /// </summary>
    void PressPause()
    {
        pad.SetActionState(8, true, 1f);
        Engine.Step(1);
        pad.SetActionState(8, false, 0f);
        Engine.Step(1);
    }

    /// <summary>
    /// Starts a one-line option bark, optionally moves right once, checks that no choice was made
    /// yet, then submits and returns the callback's answer, which stays null if Submit made no
    /// choice.
    /// </summary>
    bool? Bark(bool able, bool moveRight)
    {
        bool? choice = null;
        UI._DialogueManager.StartOptionBark(new[] { new Line { Name = "Garrel", Dialogue = "Buy it?" } }, able, yes => choice = yes);
        // Ten steps to show the bark before any input.
        Engine.Step(10);
        if (moveRight)
        {
            pad.SetActionState("Horizontal", false, 1f);
            Engine.Step(1);
            pad.SetActionState("Horizontal", false, 0f);
            Engine.Step(1);
        }
        Assert.Null(choice);
        Press("Submit");
        return choice;
    }
}

/// <summary>The co-op hub: each player's HUD.</summary>
public class UICoopTests : SceneTest
{
    [Fact]
    public void CoopHubShowsEachPlayersHealthOnTheirOwnHud()
    {
        // coopMode is static, so the finally block restores it for the tests that follow.
        PlayerDataManager.coopMode = true;
        try
        {
            Hub.Load();
            Engine.Step(60);
            // Starts the floor's damage tally before the hit, as the single-player HUD test does.
            PlayerDataManager.instance.Analytics.DungeonStart();
            PlayersManagementSystem.instance.GetPlayerManager(1).LoseHealth(1);

            PlayerUI[] huds = UI_Manager.instance.PlayerUI;
            // Player two's HUD canvas is visible in co-op, and each HUD shows only its own
            // player's health.
            Assert.Equal(1, huds[1]._Canvas.alpha);
            Assert.Equal("4/4", huds[0].HealthText.text);
            Assert.Equal("3/4", huds[1].HealthText.text);
        }
        finally
        {
            PlayerDataManager.coopMode = false;
        }
    }
}
