/*
 * Lets either of two players open the linked ItemBox by pressing Interact inside this trigger.
 * Enter and exit keep a per-player touching flag and toggle the prompt button. Update skips
 * players who are not touching, and skips everyone while dialogue, pause or options is up or once
 * the box is opened. A player also has to be not dashing while the camera is not moving.
 */
using UI;
using UnityEngine;

namespace Loot
{
	public class ItemBoxTrigger : MonoBehaviour 
	{
		public ItemBox itemBox;
		private bool[] touchingPlayers = new bool[2];

		#region Unity Methods
		private void Update ()
		{
			// Bounded by array length and player count, so only active players are read.
			for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; ++i)
			{
				if (UI_Manager.instance.DialogueUp || !touchingPlayers [i] || itemBox.opened || UI_Manager.instance.currentState == UI_Manager.UIState.Paused || UI_Manager.instance.currentState == UI_Manager.UIState.Options)
					continue;

				if (!PlayersManagementSystem.instance.GetPlayerController (i).GetIsDashing () && !CameraController.Get.movingCamera)
				{
					if (LannoDor.Game_InputManager.instance.CheckUIActionInput (LannoDor.InputData.UIActions.Interact, i))
					{
						// The box opens before the prompt is hidden and the press is consumed;
						// after this, the opened flag blocks further presses from either player.
						itemBox.Open ();
						UI_Manager.instance.ShowPlayerButton (false, i);
						LannoDor.Game_InputManager.instance.ResetUIActionInput (LannoDor.InputData.UIActions.Interact, i);
					}
				}
			}

		}
		#endregion

		#region GameObject Events
		void OnTriggerEnter (Collider other)
		{
			if (other.tag == "Player")
			{
				touchingPlayers [other.GetComponent<PlayerController> ().playerNum] = true;
				UI_Manager.instance.ShowPlayerButton (true, other.GetComponent<PlayerController> ().playerNum);
			} 
		}

		void OnTriggerExit (Collider other)
		{
			if (other.tag == "Player")
			{
				UI_Manager.instance.ShowPlayerButton (false, other.GetComponent<PlayerController> ().playerNum);
				touchingPlayers[other.GetComponent<PlayerController> ().playerNum] = false;
			}
		}
		#endregion
	}
}
