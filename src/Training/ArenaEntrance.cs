/*
 * Trigger at the training arena door. When a player enters, an entrance with Lock set locks the
 * door right away, and starts the arena cycle if it is marked Inside. An entrance without Lock
 * instead shows player 0's button prompt and waits for a Melee press. That press passes false to
 * both Door.Lock and ArenaTrainingManager.StartCycle. In both cases the object deactivates itself
 * once it acts.
 */
using UnityEngine;
using DungeonData;
using LannoDor;
using UI;

namespace Training
{
    public class ArenaEntrance : MonoBehaviour
    {
        public DoorObj Door;
        public bool Lock;
        public bool Inside;
        /// <summary>
        /// True only while a player stands inside an entrance without Lock set.
        /// </summary>
        bool waitingForInput;

        void Update()
        {
            if(waitingForInput)
            {
                if (Game_InputManager.instance.CheckGameActionInput(InputData.GameActions.Melee, 0))
                {
                    //Reset Input
                    waitingForInput = false;
                    // Clears the Melee press so it is not read again by anything else this frame.
                    Input.ResetInputAxes();
                    Game_InputManager.instance.ResetGameActionInput(InputData.GameActions.Melee, 0);

                    //Hide Button
                    UI_Manager.instance.ShowPlayerButton(false, 0);

                    //Lock Door
                    Door.Lock(Lock);

                    //Begin SpawnCycle
                    ArenaTrainingManager.instance.StartCycle(Lock);

                    //Disable Collider
                    this.gameObject.SetActive(false);
                }
            }

        }

        private void OnTriggerEnter(Collider other)
        {
            if(other.tag == "Player" && Lock)
            {
                Door.Lock(Lock);

                if(Inside)
                {
                    // An entrance outside the arena only locks the door and never starts spawning.
                    ArenaTrainingManager.instance.StartCycle(Lock);
                }

                this.gameObject.SetActive(false);
            }

            else if(other.tag == "Player" && !Lock)
            {
                waitingForInput = true;
                UI_Manager.instance.ShowPlayerButton(true, 0);
            }

        }

        private void OnTriggerExit(Collider other)
        {
            // Only entrances without Lock show a prompt, so only they need to hide it again.
            if(other.tag == "Player" && !Lock)
            {
                //Reset Input
                waitingForInput = false;

                //Hide Button
                UI_Manager.instance.ShowPlayerButton(false, 0);
               

            }
        }
    }
}
