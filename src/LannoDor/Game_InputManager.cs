/*
 * Turns Rewired input for two players into latched per-player flags and static UnityEvents. Awake
 * caches both Rewired players, recreates the three static events and hooks the axis delegates.
 * Each Update then detects player 0's controller type, advances the axis repeat timers, and
 * samples button releases before presses into InputSet and UIInputSet. Other scripts poll those
 * flags through CheckGameActionInput and CheckUIActionInput and consume them with the Reset
 * methods, which also set skippingUIInput so the next Update ignores new presses. Listeners must
 * subscribe to the static events after this Awake runs, since Awake replaces them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;

namespace LannoDor
{
    public class Game_InputManager : InputData
    {
        /// <summary>
        /// UnityEvent&lt;T&gt; is abstract in Unity, so each payload type needs a concrete subclass
        /// before it can be instantiated.
        /// </summary>
        public class ControlSwapEvent : UnityEvent<InputData.ControlType> { }
        public class HorizontalAxisEvent : UnityEvent<InputActionEventData> { }
        public class VerticalAxisEvent : UnityEvent<InputActionEventData> { }


        /// <summary>
        /// Static so listeners can subscribe without a reference to the manager; Awake removes
        /// every listener and replaces these objects.
        /// </summary>
        public static ControlSwapEvent _ControlSwapEvent;
        public static HorizontalAxisEvent _HorizontalAxisEvent;
        public static VerticalAxisEvent _VerticalAxisEvent;

        public static bool checking = false;

        /// <summary>
        /// Per-player flag set by the Reset methods; while it is set, CheckButtonDown ignores that
        /// player's presses for one Update, then Update clears both flags.
        /// </summary>
        public static bool[] skippingUIInput = new bool[2];
        public static GameObject holding = null;

        /// <summary>
        /// Latched game-action flags per player, indexed in GameActions order (Melee, Slam, Dash,
        /// Recall); each is true from the press frame until release or a Reset call.
        /// </summary>
        public static bool[][] InputSet = new bool[2][] { new bool[4], new bool[4] };
        /// <summary>
        /// UI flags per row: slot 0 is Submit, slot 1 Cancel, slot 2 Interact. Submit and Cancel
        /// are stored in the UIInteractor row, Interact in the pressing player's own row.
        /// </summary>
        public static bool[][] UIInputSet = new bool[2][] { new bool[3], new bool[3] };
        /// <summary>
        /// Row used for Submit and Cancel, set to whichever player last pressed action 18. Example:
        /// player 1 presses it, then player 0's press of action 14 sets UIInputSet[1][0].
        /// </summary>
        public static int UIInteractor = 0;
        /// <summary>
        /// Seconds of unscaled time between repeated axis events while a stick is held.
        /// </summary>
        public float axisRepeatDelay = 0.25f;

        float axisRepeatTimerHorizontal;
        float axisRepeatTimerVertical;

        /// <summary>
        /// Axis value from the previous delegate call, used to spot a sign flip or a fresh push.
        /// </summary>
        float horizontalValueLastFrame;
        float verticalValueLastFrame;

        /// <summary>
        /// Custom marks "nothing detected yet", so the first real controller reported differs from
        /// it and triggers a swap event.
        /// </summary>
        Rewired.ControllerType controllerTypeLastFrame = ControllerType.Custom;


        private Player[] players = new Rewired.Player[2];

        /// <summary>
        /// The current instance of the InputManager
        /// </summary>
        public static Game_InputManager instance { get; private set; }

        /// <summary>
        /// Throws for any num other than 0 or 1, since the array holds two players.
        /// </summary>
        public Player GetPlayer(int num)
        {
            return players[num];
        }

        void Awake()
        {
            // The last Awake wins, so a newly loaded copy replaces the previous instance.
            instance = this;

            players[0] = ReInput.players.GetPlayer(0);
            // Clearing first keeps delegates from an earlier instance from stacking on the same
            // Rewired player.
            players[0].ClearInputEventDelegates();
            players[1] = ReInput.players.GetPlayer(1);
            players[1].ClearInputEventDelegates();

            // Resetting to None lets ControllerCheck's first detection set the real type.
            ControlsType = InputData.ControlType.None;

            // Subscribers still attached to the old events are detached before those objects are
            // replaced.
            if (_ControlSwapEvent != null)
                _ControlSwapEvent.RemoveAllListeners();

            if (_HorizontalAxisEvent != null)
                _HorizontalAxisEvent.RemoveAllListeners();

            if (_VerticalAxisEvent != null)
                _VerticalAxisEvent.RemoveAllListeners();

            _ControlSwapEvent = new ControlSwapEvent();
            _HorizontalAxisEvent = new HorizontalAxisEvent();
            _VerticalAxisEvent = new VerticalAxisEvent();

            // Action 13 feeds VerticalInput and action 12 feeds HorizontalInput, for both players,
            // and only while the axis is active.
            players[0].AddInputEventDelegate(VerticalInput, UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, 13);
            players[0].AddInputEventDelegate(HorizontalInput, UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, 12);

            players[1].AddInputEventDelegate(VerticalInput, UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, 13);
            players[1].AddInputEventDelegate(HorizontalInput, UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, 12);

            // SceneLoaded resets the last controller type, so each new scene receives a fresh
            // ControlSwapEvent.
            SceneManager.sceneLoaded += SceneLoaded;
        }

        private void SceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            controllerTypeLastFrame = ControllerType.Custom;
        }

        private void HorizontalInput(InputActionEventData obj)
        {
            // A sign change counts as a fresh push because it zeroes the previous value, so
            // reversing direction fires at once instead of waiting for the timer.
            if ((horizontalValueLastFrame > 0 && obj.GetAxis() < 0) || (horizontalValueLastFrame < 0 && obj.GetAxis() > 0))
            {
                horizontalValueLastFrame = 0;
            }
            // Fires past a 0.2 deadzone either on a fresh push or once the repeat timer reaches
            // axisRepeatDelay. Example: right held at 0.8 fires immediately and then every 0.25
            // unscaled seconds; flipping to -0.8 fires at once.
            if (Mathf.Abs(obj.GetAxis()) > .2f)
            {
                if (axisRepeatTimerHorizontal >= axisRepeatDelay || horizontalValueLastFrame == 0)
                {
                    _HorizontalAxisEvent.Invoke(obj);
                    axisRepeatTimerHorizontal = 0;
                }
            }

            horizontalValueLastFrame = obj.GetAxis();
        }

        private void VerticalInput(InputActionEventData obj)
        {
            if ((verticalValueLastFrame > 0 && obj.GetAxis() < 0) || (verticalValueLastFrame < 0 && obj.GetAxis() > 0))
            {
                verticalValueLastFrame = 0;
            }
            // The event fires only when axisRepeatTimerVertical has reached axisRepeatDelay; a
            // zero previous value lets values inside the 0.2 deadzone reach that check. Example: a
            // push 0.1 s after the last event waits until 0.25 s has passed.
            if (Mathf.Abs(obj.GetAxis()) > .2f || verticalValueLastFrame == 0)
            {
                if (axisRepeatTimerVertical >= axisRepeatDelay)
                {
                    _VerticalAxisEvent.Invoke(obj);
                    axisRepeatTimerVertical = 0;
                }
            }

            verticalValueLastFrame = obj.GetAxis();
        }

        private void ControllerCheck(Rewired.Controller controller)
        {
            // Nothing changes until Rewired reports an active controller.
            if (controller == null) return;

            // Only a change of type raises ControlSwapEvent, so it fires once per switch rather
            // than every frame.
            if (controllerTypeLastFrame != controller.type)
            {
                controllerTypeLastFrame = controller.type;

                // Joystick maps to Controller; every other Rewired type, keyboard and mouse
                // included, maps to Keyboard.
                if (controller.type == ControllerType.Joystick)
                {
                    ControlsType = InputData.ControlType.Controller;
                }
                else
                {
                    ControlsType = InputData.ControlType.Keyboard;
                }

                _ControlSwapEvent.Invoke(ControlsType);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // A left click locks and hides the cursor unless player 0's controller is in mouse
            // mode.
            if (Input.GetKeyDown(KeyCode.Mouse0) && !PlayersManagementSystem.instance.GetPlayerController(0).mouseMode)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }

            // Only player 0's last active device decides ControlsType, which is shared by both
            // players.
            ControllerCheck(players[0].controllers.GetLastActiveController());

            // Unscaled time keeps menu repeats working when Time.timeScale is 0.
            axisRepeatTimerHorizontal += Time.unscaledDeltaTime;
            axisRepeatTimerVertical += Time.unscaledDeltaTime;

            // Releases are applied before presses, so a button released and pressed again in one
            // frame ends up latched true.
            CheckButtonUp(0);
            CheckButtonUp(1);

            CheckButtonDown(0);
            CheckButtonDown(1);

            // Skip flags last exactly one Update and are cleared after both players' presses have
            // been checked.
            if (skippingUIInput[0] || skippingUIInput[1])
            {
                skippingUIInput[0] = false;
                skippingUIInput[1] = false;
            }
        }

        private void CheckButtonDown(int playerNum)
        {
            // Only presses are skipped; CheckButtonUp still runs, so a released button is cleared
            // even while skipping.
            if (skippingUIInput[playerNum])
                return;

            if (players[playerNum].GetButtonDown(0))
            {
                InputSet[playerNum][0] = true;
            }
            if (players[playerNum].GetButtonDown(1))
            {
                InputSet[playerNum][1] = true;
            }
            if (players[playerNum].GetButtonDown(2))
            {
                InputSet[playerNum][2] = true;
            }
            if (players[playerNum].GetButtonDown(3))
            {
                InputSet[playerNum][3] = true;
            }


            // Actions 14 and 15 write into the shared UIInteractor row, whichever player pressed
            // them; action 18 writes the player's own row and hands UIInteractor to that player.
            if (players[playerNum].GetButtonDown(14))
            {
                UIInputSet[UIInteractor][0] = true;
            }
            if (players[playerNum].GetButtonDown(15))
            {
                UIInputSet[UIInteractor][1] = true;
            }
            if (players[playerNum].GetButtonDown(18))
            {
                UIInputSet[playerNum][2] = true;
                UIInteractor = playerNum;
            }

        }

        private void CheckButtonUp(int playerNum)
        {
            if (players[playerNum].GetButtonUp(0))
            {
                InputSet[playerNum][0] = false;
            }
            if (players[playerNum].GetButtonUp(1))
            {
                InputSet[playerNum][1] = false;
            }
            if (players[playerNum].GetButtonUp(2))
            {
                InputSet[playerNum][2] = false;
            }
            if (players[playerNum].GetButtonUp(3))
            {
                InputSet[playerNum][3] = false;
            }


            if (players[playerNum].GetButtonUp(14))
            {
                UIInputSet[UIInteractor][0] = false;
            }
            if (players[playerNum].GetButtonUp(15))
            {
                UIInputSet[UIInteractor][1] = false;
            }
            if (players[playerNum].GetButtonUp(18))
            {
                UIInputSet[playerNum][2] = false;
            }
        }

        /// <summary>
        /// Returns the latched flag for the player; None gives false. Reading does not clear the
        /// flag; callers consume it with ResetGameActionInput.
        /// </summary>
        public bool CheckGameActionInput(GameActions action, int playerNum)
        {
            if (action == GameActions.Melee)
            {
                return InputSet[playerNum][0];
            }
            else if (action == GameActions.Slam)
            {
                return InputSet[playerNum][1];
            }
            else if (action == GameActions.Dash)
            {
                return InputSet[playerNum][2];
            }
            else if (action == GameActions.Recall)
            {
                return InputSet[playerNum][3];
            }
            return false;
        }

        /// <summary>
        /// Clears the action flag plus the same player's Cancel and Interact UI slots, and sets the
        /// skip flag so that player's presses are ignored on the next Update. GameActions.None
        /// still clears the UI slots and sets the flag.
        /// </summary>
        public void ResetGameActionInput(GameActions action, int playerNum)
        {
            if (action == GameActions.Melee)
            {
                InputSet[playerNum][0] = false;
            }
            else if (action == GameActions.Slam)
            {
                InputSet[playerNum][1] = false;
            }
            else if (action == GameActions.Dash)
            {
                InputSet[playerNum][2] = false;
            }
            else if (action == GameActions.Recall)
            {
                InputSet[playerNum][3] = false;
            }

            UIInputSet[playerNum][1] = false;
            UIInputSet[playerNum][2] = false;

            skippingUIInput[playerNum] = true;
        }

        /// <summary>
        /// Submit and Cancel read the UIInteractor row regardless of playerNum; only Interact reads
        /// the caller's row.
        /// </summary>
        public bool CheckUIActionInput(UIActions action, int playerNum)
        {
            if (action == UIActions.Submit)
            {
                return UIInputSet[UIInteractor][0];
            }
            else if (action == UIActions.Cancel)
            {
                return UIInputSet[UIInteractor][1];
            }
            else if (action == UIActions.Interact)
            {
                return UIInputSet[playerNum][2];
            }
            return false;
        }

        /// <summary>
        /// Each branch resets a game action for both players, and ResetGameActionInput sets each
        /// player's skip flag, so any UI reset suppresses presses from both players on the next
        /// Update.
        /// </summary>
        public void ResetUIActionInput(UIActions action, int playerNum)
        {
            skippingUIInput[playerNum] = true;
            if (action == UIActions.Submit)
            {
                UIInputSet[UIInteractor][0] = false;
                UIInputSet[playerNum][2] = false;
                ResetGameActionInput(GameActions.Melee, 0);
                ResetGameActionInput(GameActions.Melee, 1);
            }
            else if (action == UIActions.Cancel)
            {                
                UIInputSet[UIInteractor][1] = false;
                ResetGameActionInput(GameActions.Slam, 0);
                ResetGameActionInput(GameActions.Slam, 1);
            }
            else if (action == UIActions.Interact)
            {
                UIInputSet[UIInteractor][0] = false;
                UIInputSet[playerNum][2] = false;
                ResetGameActionInput(GameActions.Melee, 0);
                ResetGameActionInput(GameActions.Melee, 1);
            }

            // Whatever the action, the caller's Dash, Recall and Slam flags are cleared as well.
            ResetGameActionInput(GameActions.Dash, playerNum);
            ResetGameActionInput(GameActions.Recall, playerNum);
            ResetGameActionInput(GameActions.Slam, playerNum);
        }
    }
}
