// The start: does the host's part for the hub scene (build index 0) as Unity would, and no more: it builds the hub (Hub.cs), runs the
// frame loop, presses a few actions through the Rewired stand-in as a pad would, and prints the game's log and the players' state. When
// the hub's portal loads the dungeon scene (build index 1), the start builds that scene (Dungeon.cs) and prints the floor it generates;
// each later load of build index 0 (the results' Submit, a reset) builds the hub again, and a load of the tutorial (build index 2,
// a new game from the title) builds the tutorial's scene (Tutorial.cs).
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Hub.Load();
        TutorialScene.Register();   // a new game from the title goes through it
        Debug.Log("Scene " + SceneManager.GetActiveScene().name + " started");
        // These frames let the hub settle before its state is read.
        Engine.Step(100);
        Report("Loaded");

        Player pad = ReInput.players.GetPlayer(0);
        // The HUD, and the pause menu opened and closed on its action (8)
        UI.UI_Manager ui = UI.UI_Manager.instance;
        for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) Debug.Log("HUD: player " + (i + 1) + " health " + ui.PlayerUI[i].HealthText.text);
        for (int i = 0; i < 2; i++)
        {
            // Press on one frame and release on the next, so the menu sees a single press. Two
            // rounds open the menu and then close it.
            pad.SetActionState(8, true, 1f);
            Engine.Step(1);
            pad.SetActionState(8, false, 0f);
            Engine.Step(1);
            Debug.Log("Pause pressed: menu " + (ui.paused ? "open" : "closed") + ", time scale " + Time.timeScale);
        }
        // Axis 7, the x axis in WalkTo, is held at 1 for 50 frames and then released.
        pad.SetActionState(7, false, 1f);
        Engine.Step(50);
        Report("Moved right for 1 s");
        pad.SetActionState(7, false, 0f);

        pad.SetActionState("Melee", true, 1f);
        Engine.Step(1);
        pad.SetActionState("Melee", false, 0f);
        Engine.Step(5);
        Report("Attacking");
        Engine.Step(45);

        // Axis 6 is held at 1 across the dash press and released afterwards.
        pad.SetActionState(6, false, 1f);
        pad.SetActionState("Dash", true, 1f);
        Engine.Step(1);
        pad.SetActionState("Dash", false, 0f);
        Engine.Step(5);
        Report("Dashing up");
        pad.SetActionState(6, false, 0f);
        Engine.Step(50);
        Report("Rested");

        // The run: the hub's portal loads the dungeon scene (build index 1); the start builds it as it loads, and the floor generates
        DungeonScene.Register();
        // These are registered before the portal is entered, since a builder runs only when its
        // scene loads.
        FinalBossScene.Register();
        EnterPortal(pad);
        // The floor is read after EnterPortal's 500 frames, once the load has built the scene.
        DungeonData.LocalDungeonData floor = DungeonData.LocalDungeonData.instance;
        Debug.Log("Scene " + SceneManager.GetActiveScene().name + ": floor of " + floor._Rooms.Count + " rooms, " + floor._Doors.Count + " doors");
        foreach (DungeonData.Room room in floor._Rooms)
            Debug.Log("  room " + room._RoomNum + ": " + room._Type + " at " + room.Center + ", size " + room.Size + (room.isCleared ? ", cleared" : ""));
        Report("In room " + floor.CurrentRoom._RoomNum + " (" + floor.CurrentRoom._Type + ")");

        // The end of the run: the player falls, the results stage counts the run up, Submit skips then continues to the hub
        PlayersManagementSystem.instance.GetPlayerManager(0).Death();
        // Player one's death ends the run, and 300 frames give the results time to count up.
        Engine.Step(300);
        EndGame.EndGame_UI results = EndGame.EndGameManager.instance.UI;
        Debug.Log("Results: " + results.WinText.text + ", " + results.EnemiesText.text + " enemies, " + results.LootBoxesText.text
            + " loot boxes, " + results.BossesText.text + " bosses");
        // Two Submit presses: the first skips the count, the second continues to the hub, which
        // the registered builder rebuilds.
        for (int i = 0; i < 2; i++)
        {
            pad.SetActionState("Submit", true, 1f);
            Engine.Step(1);
            pad.SetActionState("Submit", false, 0f);
            Engine.Step(2);
        }
        Debug.Log("Scene " + SceneManager.GetActiveScene().name + " loaded");
        Engine.Step(100);
        Report("Back in the hub");
        // Builders stay registered, so the second portal builds a fresh dungeon scene.
        EnterPortal(pad);
        Debug.Log("Scene " + SceneManager.GetActiveScene().name + ": a new floor of " + DungeonData.LocalDungeonData.instance._Rooms.Count + " rooms");

        Debug.Log("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.00") + " s of game time");
        return 0;
    }

    // Walks into the hub's portal and takes it; the next floor generates
    static void EnterPortal(Player pad)
    {
        // This takes the first DistortPortal found, so the hub has to hold one.
        WalkTo(pad, Object.FindObjectOfType<DistortPortal>().transform.position);
        pad.SetActionState("Interact", true, 1f);
        Engine.Step(1);
        pad.SetActionState("Interact", false, 0f);
        // These 500 frames cover the load and the floor's generation.
        Engine.Step(500);
    }

    // Holds the stick towards a point until the player is there
    public static void WalkTo(Player pad, Vector3 target)
    {
        Transform player = PlayersManagementSystem.instance.GetPlayerController(0).transform;
        // Distance is measured on the ground plane only, within 0.5. The loop runs 600 frames at
        // most, so an unreachable target still returns.
        for (int i = 0; i < 600 && Vector3.Distance(new Vector3(player.position.x, 0, player.position.z), new Vector3(target.x, 0, target.z)) > 0.5f; i++)
        {
            Vector3 d = target - player.position;
            // Each axis gets full tilt towards the target, or none within 0.2, so an axis that is
            // already close is not pushed past and back.
            pad.SetActionState(7, false, Mathf.Abs(d.x) > 0.2f ? Mathf.Sign(d.x) : 0f);
            pad.SetActionState(6, false, Mathf.Abs(d.z) > 0.2f ? Mathf.Sign(d.z) : 0f);
            Engine.Step(1);
        }
        // The stick is released and two frames run before the caller goes on.
        pad.SetActionState(7, false, 0f);
        pad.SetActionState(6, false, 0f);
        Engine.Step(2);
    }

    /// <summary>
    /// Prints one line per player: position, alive or dead, and whether attacking or dashing.
    /// </summary>
    static void Report(string moment)
    {
        PlayersManagementSystem players = PlayersManagementSystem.instance;
        for (int i = 0; i < players.playerCount; i++)
        {
            PlayerController p = players.GetPlayerController(i);
            Debug.Log(moment + ": player " + (i + 1) + " at " + p.transform.position + (p.isAlive ? ", alive" : ", dead")
                + (p.GetIsAttacking() ? ", attacking" : "") + (p.GetIsDashing() ? ", dashing" : ""));
        }
    }
}
