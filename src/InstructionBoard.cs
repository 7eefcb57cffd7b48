/*
 * Lets a player standing at the board press Interact to enter a fixed camera view, and press
 * Cancel to leave it. The trigger callbacks record which player slots are inside and show or hide
 * their prompts. Update polls input for each slot and toggles a single shared playerInteracting
 * flag. Entering hides the HUD and overlay map, freezes all players, walks the interacting player
 * to playerPos and moves the camera to camPos; leaving reverses most of this.
 */
using UI;
using UnityEngine;

public class InstructionBoard : MonoBehaviour
{
    public Transform camPos;
    public Transform playerPos;
    
    private bool playerInteracting;
    /// <summary>
    /// One flag per player slot, indexed by PlayerController.playerNum, so only slots 0 and 1 fit.
    /// </summary>
    private bool[] touchingPlayers = new bool[2];

    // Update is called once per frame
    void Update()
    {
        // The loop is bounded by both the array size and the live player count, so a second slot
        // is ignored in single-player.
        for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
        {
            if (!UI_Manager.instance.DialogueUp && (touchingPlayers[i] || playerInteracting))
            {
                if (playerInteracting)
                {
                    // Only player 0's Cancel is read, and not while the camera is still moving, so
                    // the view cannot be left mid-transition.
                    if (!CameraController.Get.movingCamera && LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Cancel, 0))
                    {
                        CameraController.Get.ExitShopMode(resetRot: false);
                        // Clears the Cancel press and all axes before movement is re-enabled.
                        LannoDor.Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Cancel, 0);
                        UnityEngine.Input.ResetInputAxes();
                        playerInteracting = false;
                        PlayersManagementSystem.instance.EnableAllPlayersMovement();
                        UI_Manager.instance.PlayerUIHolder.alpha = 1f;
                        OverlayMap.OverlayMapManager.instance.ForceOn();
                        UI_Manager.instance.currentState = UI_Manager.UIState.None;
                        // Brings the prompt back only if this slot is still inside the trigger.
                        if(touchingPlayers[i])
                            UI_Manager.instance.ShowPlayerButton(true, i);
                    }
                }
                else if (!CameraController.Get.movingCamera && LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, i))
                {
                    AudioHQ.instance.Play_SX_UI_Patch_Note();
                    UI_Manager.instance.PlayerUIHolder.alpha = 0f;
                    UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);
                    OverlayMap.OverlayMapManager.instance.ForceOff();
                    UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
                    UI_Manager.instance.lastselect = null;
                    UI_Manager.instance.ShowPlayerButton(false, i);
                    playerInteracting = true;
                    PlayersManagementSystem.instance.DisableAllPlayersMovement();
                    // The last argument is the point one unit in front of playerPos along its
                    // forward axis.
                    PlayersManagementSystem.instance.GetPlayerController(i).WalkToPosition(playerPos.position, string.Empty, 0f, playerPos.position + playerPos.transform.forward);
                    CameraController.Get.ShopMode(camPos, transform);
                    LannoDor.Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Submit, 0);
                    UnityEngine.Input.ResetInputAxes();
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
            UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
        }
    }
}
