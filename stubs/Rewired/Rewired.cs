// Stand-in for Rewired (input asset): players with actions by id and by name, button/axis state per frame, input events raised
// each frame, the last active controller and vibration. No device is attached: Player.SetActionState sets an action as a pad would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Rewired's ControllerType also has Mouse, which this stub leaves out.
    /// </summary>
    public enum ControllerType { Keyboard = 0, Joystick = 2, Custom = 20 }
    /// <summary>
    /// Rewired has further update loops, such as FixedUpdate; here only Update exists, and events
    /// go out once a frame, just before the Update messages.
    /// </summary>
    public enum UpdateLoopType { Update = 0 }
    /// <summary>
    /// Rewired defines many event types, such as a button just pressed or released; this stub has
    /// only AxisActive, raised while the axis is not zero.
    /// </summary>
    public enum InputActionEventType { AxisActive }

    public static class ReInput
    {
        // The game's input configuration: the named actions of LannoDor.InputData and Game_InputManager; other ids work by number.
        static readonly Dictionary<string, int> actionIds = new Dictionary<string, int>
        {
            ["Melee"] = 0, ["Slam"] = 1, ["Dash"] = 2, ["Recall"] = 3, ["Horizontal"] = 12, ["Vertical"] = 13,
            ["Submit"] = 14, ["Cancel"] = 15, ["Interact"] = 18,
        };

        public static PlayerHelper players { get; } = new PlayerHelper();

        static ReInput() => Engine.BeforeUpdate += () => { foreach (Player p in players.all) p.RaiseEvents(UpdateLoopType.Update); };

        internal static int ActionId(string actionName) =>
            actionName != null && actionIds.TryGetValue(actionName, out int id) ? id : throw new ArgumentException("Rewired: no action named '" + actionName + "'");

        public sealed class PlayerHelper
        {
            internal readonly Player[] all = { new Player(0, "Player0"), new Player(1, "Player1") };
            public Player GetPlayer(int playerId) => playerId >= 0 && playerId < all.Length ? all[playerId] : null;
        }
    }

    public class Controller
    {
        internal Controller(ControllerType type) => this.type = type;
        public ControllerType type { get; }
    }

    public class Player
    {
        class ActionState { public bool pressed, prevPressed; public float axis, prevAxis; public int changeFrame = int.MinValue; }
        class EventEntry { public Action<InputActionEventData> callback; public UpdateLoopType loop; public InputActionEventType type; public int actionId; }

        static readonly ActionState idle = new ActionState();
        readonly Dictionary<int, ActionState> actions = new Dictionary<int, ActionState>();
        readonly List<EventEntry> events = new List<EventEntry>();
        readonly float[] vibration = new float[2];

        internal Player(int id, string name) { this.id = id; this.name = name; }

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        ActionState State(int actionId) => actions.TryGetValue(actionId, out ActionState s) ? s : idle;
        // A change made in frame N (or between frames N and N+1) is seen from frame N+1, as a pad read at the start of the frame.
        static bool Seen(ActionState s) => Time.frameCount >= s.changeFrame;

        public bool GetButton(int actionId) { ActionState s = State(actionId); return Seen(s) ? s.pressed : s.prevPressed; }
        public bool GetButtonDown(int actionId) { ActionState s = State(actionId); return Time.frameCount == s.changeFrame && s.pressed && !s.prevPressed; }
        public bool GetButtonUp(int actionId) { ActionState s = State(actionId); return Time.frameCount == s.changeFrame && !s.pressed && s.prevPressed; }
        public float GetAxis(int actionId) { ActionState s = State(actionId); return Seen(s) ? s.axis : s.prevAxis; }
        public bool GetButton(string actionName) => GetButton(ReInput.ActionId(actionName));
        public bool GetButtonDown(string actionName) => GetButtonDown(ReInput.ActionId(actionName));
        public bool GetButtonUp(string actionName) => GetButtonUp(ReInput.ActionId(actionName));
        public float GetAxis(string actionName) => GetAxis(ReInput.ActionId(actionName));

        // Stand-in only: sets an action's button and axis state for this player as a pad would (the pad becomes the last active controller).
        public void SetActionState(int actionId, bool pressed, float axis)
        {
            bool wasPressed = GetButton(actionId);
            float wasAxis = GetAxis(actionId);
            if (!actions.TryGetValue(actionId, out ActionState s)) actions[actionId] = s = new ActionState();
            s.prevPressed = wasPressed; s.prevAxis = wasAxis;
            s.pressed = pressed; s.axis = axis;
            s.changeFrame = Time.frameCount + 1;
            controllers.padActive = true;
        }

        public void SetActionState(string actionName, bool pressed, float axis) => SetActionState(ReInput.ActionId(actionName), pressed, axis);

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId) =>
            events.Add(new EventEntry { callback = callback, loop = updateLoop, type = eventType, actionId = actionId });

        public void ClearInputEventDelegates() => events.Clear();

        internal void RaiseEvents(UpdateLoopType loop)
        {
            foreach (EventEntry e in events.ToArray())
            {
                if (e.loop != loop || !events.Contains(e)) continue;
                if (e.type == InputActionEventType.AxisActive && GetAxis(e.actionId) == 0f) continue;
                try { e.callback(new InputActionEventData(id, e.actionId)); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        public void SetVibration(int motorIndex, float motorLevel)
        {
            // Only stores the level, clamped to 0 to 1, for GetVibration; no pad rumbles, and a
            // motor index other than 0 or 1 is ignored.
            if (motorIndex >= 0 && motorIndex < vibration.Length) vibration[motorIndex] = Mathf.Clamp01(motorLevel);
        }

        public float GetVibration(int motorIndex) => motorIndex >= 0 && motorIndex < vibration.Length ? vibration[motorIndex] : 0f;
        public void StopVibration() => Array.Clear(vibration, 0, vibration.Length);

        public sealed class ControllerHelper
        {
            internal bool padActive;
            readonly Controller keyboard = new Controller(ControllerType.Keyboard), joystick = new Controller(ControllerType.Joystick);
            /// <summary>
            /// Gives the keyboard until this player's first SetActionState, then the pad for good,
            /// whatever is used after.
            /// </summary>
            public Controller GetLastActiveController() => padActive ? joystick : keyboard;
        }
    }

    public struct InputActionEventData
    {
        public readonly int playerId;
        public readonly int actionId;

        internal InputActionEventData(int playerId, int actionId) { this.playerId = playerId; this.actionId = actionId; }

        Player player => ReInput.players.GetPlayer(playerId);
        public float GetAxis() => player.GetAxis(actionId);
        public bool GetButton() => player.GetButton(actionId);
        public bool GetButtonDown() => player.GetButtonDown(actionId);
        public bool GetButtonUp() => player.GetButtonUp(actionId);
    }
}
