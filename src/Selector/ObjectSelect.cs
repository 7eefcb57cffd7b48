/*
 * Runs a station where a player walks up, presses Interact, and then browses a list of objects one
 * at a time. The trigger callbacks record which player slots stand in range, and Update waits for
 * one of those slots to press Interact. PlayerEnter then either hands the player to the station
 * tutorial, or moves the camera and player into selection mode. While a player is interacting,
 * horizontal axis events cycle the active object, Update drives rotation and face-button dispatch,
 * and BButton leaves. Subclasses customise the station through the empty virtual hooks, and
 * specialInput reroutes buttons to the _Special variants and stops the built-in cycling.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using LannoDor;
using UI;
using PlayerData;

namespace Selector
{
    public class ObjectSelect : MonoBehaviour
    {

        /// <summary>
        /// Longest time in seconds that stick cycling stays blocked after a step. Releasing the
        /// stick, or pushing it the other way, ends the block sooner.
        /// </summary>
        public float scrollSpeed = 0.3f;
        /// <summary>
        /// Only the object at curSelection is kept active. Awake shows index 0 and hides all the
        /// others.
        /// </summary>
        public GameObject[] objects;
        /// <summary>
        /// Degrees added to the local Y angle per frame for each unit of rotation input.
        /// </summary>
        public float rotSpeed = 1f;
        public Transform camPos;
        public Transform playerPos;
        /// <summary>
        /// Cleared by IgnoreStickInput for the length of its block, and set again when it ends.
        /// </summary>
        protected bool allowStickInput = true;
        /// <summary>
        /// A non-null value means selection mode is on. It is set only in PlayerEnter's
        /// tutorial-completed branch and cleared at the end of PlayerLeave.
        /// </summary>
        protected PlayerController playerInteracting;
        protected int curSelection;
        /// <summary>
        /// When true, buttons go to the _Special handlers and horizontal input no longer cycles
        /// objects, though HorizontalEvent still fires.
        /// </summary>
        protected bool specialInput;
        /// <summary>
        /// Nothing in this class assigns it. RotateObject dereferences it, so it must be set before
        /// allowRot lets Update rotate.
        /// </summary>
        protected GameObject rotateobj;

        /// <summary>
        /// Indexed by PlayerController.playerNum, so only slots 0 and 1 fit. The trigger callbacks
        /// set and clear these flags.
        /// </summary>
        protected bool[] touchingPlayers = new bool[2];
        public GameObject newArrowObj;

        public bool allowRot;
        /// <summary>
        /// Adds rotation about world X and Z on top of the Y rotation that allowRot enables.
        /// </summary>
        public bool allowFullRot;

        /// <summary>
        /// Key for the station tutorial checks. Loot stations also get extra cleanup in
        /// PlayerLeave.
        /// </summary>
        public StationTutorialManager.Station stationType;

        void Awake()
        {
            // Leaves exactly one object visible at the start, so curSelection 0 matches what is
            // shown.
            if (objects.Length > 0)
            {
                objects[0].SetActive(true);
            }

            for (int i = 1; i < objects.Length; i++)
            {
                objects[i].SetActive(false);
            }

            Game_InputManager._VerticalAxisEvent.AddListener(VerticalInput);
            Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);

            // Runs last, so subclasses see the initial activation state and the subscribed
            // handlers.
            Setup();
        }
        protected virtual void Start()
        {

            // The arrow shows only when the global tutorial is finished but this station's
            // tutorial is not. In every other case it is hidden, and a missing arrow object is
            // skipped.
            if (!UI_Manager.instance._StationTutorialManager.AlreadyCompleted(stationType, gameObject) && PlayerDataManager.instance.Data.TutorialCompleted == true)
            {
                if (newArrowObj)
                {
                    newArrowObj.SetActive(true);
                }
            }
            else
            {
                if (newArrowObj)
                {
                    newArrowObj.SetActive(false);
                }
            }
        }

        public virtual void Update()
        {
            // Bounded by both the two touching flags and the active player count.
            for (int num = 0; num < touchingPlayers.Length && num < PlayersManagementSystem.instance.playerCount; ++num)
            {
                // Skips this slot while any dialogue, tutorial or blocking menu is open, or while
                // this slot's player is attacking. It also skips when this slot is out of range
                // and no one is interacting. Once someone is interacting the range check no longer
                // filters, so every eligible slot passes.
                if (UI_Manager.instance.DialogueUp == true || (!touchingPlayers[num] && playerInteracting == null) || PlayersManagementSystem.instance.GetPlayerController(num).GetIsAttacking() == true || UI_Manager.instance._StationTutorialManager.isActivated ||
                UI_Manager.instance.currentState == UI_Manager.UIState.Rune || UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap ||
                UI_Manager.instance.currentState == UI_Manager.UIState.Paused || UI_Manager.instance.currentState == UI_Manager.UIState.Options ||
                UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook)
                {
                    continue;
                }
                if (playerInteracting != null)
                {
                    // No rotation or button handling while the camera is still moving into or out
                    // of shop mode.
                    if (!CameraController.Get.movingCamera)
                    {
                        if (allowRot)
                        {
                            RotateObject();
                        }
                        ButtonInput();
                    }
                }
                else
                {
                    if (!CameraController.Get.movingCamera)
                    {
                        if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, num))
                        {
                            // PlayerEnter runs before EnterSelect, so the hook sees
                            // playerInteracting already set when the tutorial-completed branch
                            // ran.
                            PlayerEnter(num);

                            AudioHQ.instance.Play_SX_UI_Patch_Note();
                            EnterSelect();
                        }
                        continue;
                    }
                }
            }
        }

        public void HorizontalInput(Rewired.InputActionEventData action)
        {
            if (playerInteracting == null)
            {
                return;
            }
            // The subclass hook gets the direction before the guard below, so it still fires in
            // special mode or while the camera moves.
            HorizontalEvent(action.GetAxis() > 0f);

            if (playerInteracting == null || CameraController.Get.movingCamera || specialInput)
            {
                return;
            }

            // Positive axis steps forward and wraps around. With three objects, index 2 steps
            // right to 0, and index 0 steps left to 2. The Length checks keep an empty array from
            // being indexed.
            if (action.GetAxis() > 0f)
            {
                if (objects.Length > 0)
                {
                    objects[curSelection].SetActive(false);
                }

                if (curSelection < objects.Length - 1)
                {
                    curSelection++;
                }
                else
                {
                    curSelection = 0;
                }

                if (objects.Length > 0)
                {
                    objects[curSelection].SetActive(true);
                }
                ChangeShown();
            }
            else
            {
                if (objects.Length > 0)
                {
                    objects[curSelection].SetActive(false);
                }

                if (curSelection > 0)
                {
                    curSelection--;
                }
                else
                {
                    curSelection = objects.Length - 1;
                }

                if (objects.Length > 0)
                {
                    objects[curSelection].SetActive(true);
                }

                ChangeShown();
            }
        }
        public void VerticalInput(Rewired.InputActionEventData action)
        {
            if (playerInteracting == null)
            {
                return;
            }
            // Only forwards the direction to the hook, since this class has no built-in vertical
            // navigation.
            VerticalEvent(action.GetAxis() > 0f);

            if (playerInteracting == null || CameraController.Get.movingCamera || specialInput)
            {
                return;
            }


        }
        /// <summary>
        /// Cycles with player 0's stick once it passes ±0.5 on X, then starts IgnoreStickInput so
        /// holding the stick does not step every frame.
        /// </summary>
        void StickInput()
        {
            Vector2 lStickInput = GetRawMovementInput();

            if (allowStickInput && lStickInput.x > 0.5f)
            {
                objects[curSelection].SetActive(false);

                if (curSelection < objects.Length - 1)
                {
                    curSelection++;
                }
                else
                {
                    curSelection = 0;
                }

                objects[curSelection].SetActive(true);

                ChangeShown();

                StartCoroutine(IgnoreStickInput());
            }
            else if (allowStickInput && lStickInput.x < -0.5f)
            {
                objects[curSelection].SetActive(false);

                if (curSelection > 0)
                {
                    curSelection--;
                }
                else
                {
                    curSelection = objects.Length - 1;
                }

                objects[curSelection].SetActive(true);

                ChangeShown();

                StartCoroutine(IgnoreStickInput());
            }
        }
        void ButtonInput()
        {

            // Reads only player slot 0. The first match among Submit, Cancel, Dash or the F key,
            // and Recall wins, so at most one handler runs per call. Each branch then resets its
            // action so the same press is not handled again.
            if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0))
            {
                if (!specialInput)
                {
                    AButton();
                }
                else
                {
                    AButton_Special();
                }
                ResetAInput();
            }
            else if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
            {
                if (!specialInput)
                {
                    BButton();
                }
                else
                {
                    BButton_Special();
                }
                ResetBInput();
            }
            else if (Game_InputManager.instance.CheckGameActionInput(InputData.GameActions.Dash, 0) || Input.GetKeyDown(KeyCode.F))
            {
                if (!specialInput)
                {
                    XButton();
                }
                else
                {
                    XButton_Special();
                }
                ResetXInput();
            }
            else if (Game_InputManager.instance.CheckGameActionInput(InputData.GameActions.Recall, 0))
            {
                if (!specialInput)
                {
                    YButton();
                }
                else
                {
                    YButton_Special();
                }
                ResetYInput();
            }
        }
        Vector2 GetRawMovementInput()
        {
            // The axis indices are passed through as given.
            Vector2 input = new Vector2(Game_InputManager.instance.GetPlayer(0).GetAxis(12), Game_InputManager.instance.GetPlayer(0).GetAxis(13));

            Vector2 finalInput = input;

            // Radial dead zone on the combined vector. (0.2, 0.2) has magnitude of about 0.28 and
            // becomes zero, while (0.25, 0.2) at about 0.32 is kept.
            if (input.magnitude < 0.3f)
            {
                //Zero out input;
                finalInput = Vector2.zero;
            }

            return finalInput;
        }

        public virtual void RotateObject()
        {
            float rings = 0.0f;
            float rings2 = 0.0f;
            float rings3 = 0.0f;

            if (Input.GetKey(KeyCode.Z))
            {
                rings = -1.0f;
            }
            else if (Input.GetKey(KeyCode.C))
            {
                rings = 1.0f;
            }

            // Inputs from both player slots and the Z/C keys are added together before the dead
            // zone is applied. So two sticks at 0.2 each give 0.4, which passes.
            rings += Game_InputManager.instance.GetPlayer(1).GetAxis(7);
            rings2 += Game_InputManager.instance.GetPlayer(1).GetAxis(6);
            rings3 += Game_InputManager.instance.GetPlayer(1).GetAxis(4);

            rings += Game_InputManager.instance.GetPlayer(0).GetAxis(7);
            rings2 += Game_InputManager.instance.GetPlayer(0).GetAxis(6);
            rings3 += Game_InputManager.instance.GetPlayer(0).GetAxis(4);

            if (rings < 0.3f && rings > -0.3f)
                rings = 0;
            if (rings2 < 0.3f && rings2 > -0.3f)
                rings2 = 0;
            if (rings3 < 0.3f && rings3 > -0.3f)
                rings3 = 0;


            // Negating rings means rings 1 with rotSpeed 1 turns the object -1 degree on local Y
            // every frame.
            rotateobj.transform.localEulerAngles = new Vector3(rotateobj.transform.localEulerAngles.x, rotateobj.transform.localEulerAngles.y + rotSpeed * rings * -1.0f, rotateobj.transform.localEulerAngles.z);
            if (allowFullRot)
            {
                // The extra X and Z rotation uses the raw axis sums as degrees per frame, without
                // rotSpeed, turning about world axes.
                rotateobj.transform.Rotate(Vector3.right, rings2, Space.World);
                rotateobj.transform.Rotate(Vector3.forward * -1f, rings3, Space.World);
            }

        }

        IEnumerator IgnoreStickInput()
        {
            // The direction is taken from the stick at the start, so the block lasts only while
            // the stick stays on that side. Falling into the dead zone counts as leaving.
            bool wentRight = GetRawMovementInput().x > 0;
            allowStickInput = false;

            float timeSofar = 0.0f;

            // With scrollSpeed 0.3, holding right steps again about every 0.3 seconds. Releasing
            // and pushing again can step on the next check.
            while (timeSofar < scrollSpeed)
            {
                if (wentRight)
                {
                    if (GetRawMovementInput().x <= 0)
                    {
                        break;
                    }
                }
                if (!wentRight)
                {
                    if (GetRawMovementInput().x >= 0)
                    {
                        break;
                    }
                }

                timeSofar += Time.deltaTime;

                yield return null;
            }

            allowStickInput = true;
        }

        public void PlayerEnter(int playerNum)
        {
            // Hides the player HUD and boss currency in both branches. PlayerLeave is what
            // restores them.
            UI_Manager.instance.PlayerUIHolder.alpha = 0.0f;
            UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);
            // When this station's tutorial is not done yet, the tutorial takes over. Movement is
            // disabled, but playerInteracting stays null, so selection mode does not begin.
            if (!UI_Manager.instance._StationTutorialManager.AlreadyCompleted(stationType, gameObject))
            {

                if (newArrowObj)
                {
                    newArrowObj.SetActive(false);
                }
                UI_Manager.instance._StationTutorialManager.Activate(stationType, playerNum);

                UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
                UI_Manager.instance.ShowPlayerButton(false, playerNum);
                // Clears any pending Submit input before the station starts reading buttons.
                ResetAInput();
                PlayersManagementSystem.instance.DisableAllPlayersMovement();

            }
            else
            {
                UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
                UI_Manager.instance.ShowPlayerButton(false, playerNum);
                playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);

                // The look target is one unit along playerPos's forward, so the player ends up
                // facing that way.
                PlayersManagementSystem.instance.GetPlayerController(playerNum).WalkToPosition(playerPos.position, string.Empty, 0f, playerPos.position + playerPos.transform.forward, false);
                CameraController.Get.ShopMode(camPos, transform);
                ResetAInput();

                // Every player, not only the one interacting, is flagged as selecting.
                for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                {
                    PlayersManagementSystem.instance.GetPlayerController(i).isSelectingWeapon = true;
                }
            }
        }
        /// <summary>
        /// Reverses PlayerEnter. It reads playerInteracting.playerNum, so it needs an interacting
        /// player.
        /// </summary>
        public void PlayerLeave()
        {
            UI_Manager.instance.PlayerUIHolder.alpha = 1.0f;
            UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(true);
            CameraController.Get.ExitShopMode(false);
            ResetBInput();
            PlayersManagementSystem.instance.EnableAllPlayersMovement();

            // Shows the prompt again only if that player is still inside the trigger.
            if (touchingPlayers[playerInteracting.playerNum])
            {
                UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum);
            }
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayersManagementSystem.instance.GetPlayerController(i).isSelectingWeapon = false;
            }
            UI_Manager.instance.currentState = UI_Manager.UIState.None;

            // Loot stations hide the prompt and clear the range flag. The player then has to walk
            // out and back in, firing OnTriggerEnter, before interacting again.
            if (stationType == StationTutorialManager.Station.Loot)
            {
                UI_Manager.instance.ShowPlayerButton(false, playerInteracting.playerNum);
                touchingPlayers[playerInteracting.playerNum] = false;
            }

            // Cleared last because the lines above still read it.
            playerInteracting = null;


        }

        public void ResetAInput()
        {
            // Also resets Unity's legacy input axes, which covers the F key that ButtonInput
            // checks.
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
        }

        public void ResetBInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
        }

        public void ResetXInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetGameActionInput(InputData.GameActions.Dash, 0);
        }
        public void ResetYInput()
        {
            Input.ResetInputAxes();
            Game_InputManager.instance.ResetGameActionInput(InputData.GameActions.Recall, 0);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Assumes every collider tagged Player carries a PlayerController whose playerNum fits
            // touchingPlayers.
            if (other.tag == "Player")
            {
                touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
                UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Player")
            {
                UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
                touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
            }
        }

        public virtual void Setup() { }
        /// <summary>
        /// Receives true for a positive axis. It is called before built-in cycling and even when
        /// specialInput is set.
        /// </summary>
        public virtual void HorizontalEvent(bool dir) { }

        public virtual void VerticalEvent(bool dir) { }

        public virtual void AButton()
        {
            SelectObject();
        }

        public virtual void AButton_Special() { }

        /// <summary>
        /// Order matters: LeaveSelect runs after PlayerLeave, so it sees playerInteracting already
        /// null.
        /// </summary>
        public virtual void BButton()
        {

            PlayerLeave();
            ResetRotateObj();
            LeaveSelect();
            AudioHQ.instance.Play_SX_UI_Patch_Note();
        }

        public virtual void BButton_Special() { }

        public virtual void XButton() { }

        public virtual void XButton_Special() { }

        public virtual void YButton() { }

        public virtual void YButton_Special() { }

        public virtual void RBButton() { }

        public virtual void LBButton() { }

        public virtual void RB_Special() { }

        public virtual void LB_Special() { }

        public virtual void ResetRotateObj() { }

        /// <summary>
        /// Called after curSelection has changed and the new object has been activated.
        /// </summary>
        public virtual void ChangeShown() { }
        public virtual void SelectObject() { }

        /// <summary>
        /// Called after every Interact press, including the tutorial branch where playerInteracting
        /// stays null.
        /// </summary>
        public virtual void EnterSelect() { }
        public virtual void LeaveSelect() { }


    }
}
