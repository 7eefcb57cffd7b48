// The start: does the host's part for the hub scene (build index 0) as Unity would, and no more: it builds the hub (Hub.cs), runs the
// frame loop, presses a few actions through the Rewired stand-in as a pad would, and prints the game's log and the players' state.
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Hub.Load();
        Debug.Log("Scene " + SceneManager.GetActiveScene().name + " started");
        Engine.Step(100);
        Report("Loaded");

        Player pad = ReInput.players.GetPlayer(0);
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

        pad.SetActionState(6, false, 1f);
        pad.SetActionState("Dash", true, 1f);
        Engine.Step(1);
        pad.SetActionState("Dash", false, 0f);
        Engine.Step(5);
        Report("Dashing up");
        pad.SetActionState(6, false, 0f);
        Engine.Step(50);
        Report("Rested");

        Debug.Log("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.00") + " s of game time");
        return 0;
    }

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
