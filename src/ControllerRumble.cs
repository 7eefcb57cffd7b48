using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed rumble on the players' pads (through Rewired). Each rumble holds its two motor levels for its time;
/// the strongest running rumble drives each motor, scaled by rumbleModifier (the options' rumble power).
/// </summary>
public class ControllerRumble : MonoBehaviour
{
    private static ControllerRumble _system;
    public static ControllerRumble Get
    {
        get
        {
            // An existing ControllerRumble in the scene is found first; if there is none, one is
            // made.
            if (_system == null)
                _system = FindObjectOfType<ControllerRumble>();
            if (_system == null)
                _system = new GameObject("ControllerRumble").AddComponent<ControllerRumble>();
            return _system;
        }
    }

    /// <summary>Rumble power from the gameplay options (0 to 1).</summary>
    public static float rumbleModifier = 1f;

    /// <summary>The options' rumble setting; while off, no rumble is added.</summary>
    public bool isOn = true;

    /// <summary>A rumble whose source is this far from the player or farther is not felt; nearer, it weakens with distance.</summary>
    public float falloffDistance = 20f;

    private class Rumble
    {
        public float timeLeft;
        public float fadeTime;
        public Vector2 motors;
    }

    private readonly List<Rumble> rumbles = new List<Rumble>();

    /// <param name="time">seconds the rumble lasts</param>
    /// <param name="motors">levels of the low (x) and high (y) frequency motors, 0 to 1</param>
    /// <param name="fadeTime">the last seconds over which it fades out</param>
    /// <param name="distance">distance of its source from the player; 0 for the player's own actions</param>
    public void AddRumble(float time, Vector2 motors, float fadeTime = 0f, float distance = 0f)
    {
        // A rumble added while off is dropped, not held for later.
        if (!isOn || time <= 0f)
            return;

        // With falloff 20 and distance 5, the motors are scaled by 0.75. At 20 or more they drop
        // to 0, though the rumble still counts down.
        if (distance > 0f)
            motors *= Mathf.Max(0f, (falloffDistance - distance) / falloffDistance);

        // The fade is capped at the rumble's length, so a 0.2 s rumble with fadeTime 1 fades over
        // all of it.
        rumbles.Add(new Rumble { timeLeft = time, fadeTime = Mathf.Min(fadeTime, time), motors = motors });
        ApplyLevels();
    }

    public void StopRumbles()
    {
        rumbles.Clear();
        for (int i = 0; i < PlayersManagementSystem.MAXPLAYERCOUNT; i++)
        {
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
            if (player != null)
                player.StopVibration();
        }
    }

    private void Update()
    {
        if (rumbles.Count == 0)
            return;

        // The loop runs backwards so RemoveAt doesn't skip the next entry. Time is scaled, so at
        // time scale 0 no rumble counts down.
        for (int i = rumbles.Count - 1; i >= 0; i--)
        {
            rumbles[i].timeLeft -= Time.deltaTime;
            if (rumbles[i].timeLeft <= 0f)
                rumbles.RemoveAt(i);
        }

        // Turning isOn off stops the pads at the next Update, even with rumbles running.
        if (!isOn || rumbles.Count == 0)
            StopRumbles();
        else
            ApplyLevels();
    }

    /// <summary>
    /// Stops the pads so they don't keep vibrating after this is disabled.
    /// </summary>
    private void OnDisable()
    {
        StopRumbles();
    }

    private void ApplyLevels()
    {
        float low = 0f, high = 0f;
        foreach (Rumble r in rumbles)
        {
            // A fadeTime of 0.5 with 0.25 s left gives half strength.
            float fade = (r.fadeTime > 0f && r.timeLeft < r.fadeTime) ? r.timeLeft / r.fadeTime : 1f;
            // The strongest rumble per motor wins; rumbles don't add up.
            low = Mathf.Max(low, r.motors.x * fade);
            high = Mathf.Max(high, r.motors.y * fade);
        }

        for (int i = 0; i < PlayersManagementSystem.MAXPLAYERCOUNT; i++)
        {
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
            if (player == null)
                continue;
            // Clamped after the power scale, and every connected player feels the same levels.
            player.SetVibration(0, Mathf.Clamp01(low * rumbleModifier));
            player.SetVibration(1, Mathf.Clamp01(high * rumbleModifier));
        }
    }
}
