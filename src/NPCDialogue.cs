/*
 * Starts a conversation with this NPC when a player inside its trigger presses Interact. The
 * trigger callbacks track which player slots are in range and toggle their prompts. Update picks
 * the conversation in priority order: a first-meeting NPCInitialDialogue, then an
 * NPCCollectorDialogue, then by Type. Each branch also fires the talking animation when
 * DialogueDriven is set and stops an NPCPathFollow when isWalking is set.
 */
using NPC;
using UI;
using UnityEngine;

public class NPCDialogue : MonoBehaviour
{
    public enum DialogueType { Default, SingleIteration, RandomLine };

    public DialogueType Type;
    
    public bool disableMovement;

    public DialogueManager.ConversationLineData[] conversation;

    [Header("Animations")]
    public bool DialogueDriven;

    public Animator animator;
    public string IdleAnim;
    public string TalkingAnim;

    public bool isWalking;

    private bool hasInitialDialogue;
    private NPCInitialDialogue initialDialogue;

    private bool hasPhaseDialogue;
    private NPCCollectorDialogue collectorDialogue;

    /// <summary>
    /// Start index passed to the dialogue manager: advanced on each talk for SingleIteration, and
    /// fixed once in Start for RandomLine.
    /// </summary>
    private int curDialogueNum;

    /// <summary>
    /// One flag per player slot, indexed by PlayerController.playerNum.
    /// </summary>
    private bool[] touchingPlayers = new bool[2];

    void Start()
    {
        if(Type == DialogueType.RandomLine)
        {
            // Chosen only once, so this NPC repeats the same random line for the rest of the
            // scene.
            curDialogueNum = Random.Range(0, conversation.Length);
        }

        if (DialogueDriven && animator)
        {
            animator.SetBool(IdleAnim, true);
        } 
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
        {
            // Interaction is refused while dialogue is up, while the camera is moving, or while
            // this player is dashing, attacking or recalling.
            if (touchingPlayers[i] && !UI_Manager.instance.DialogueUp && !PlayersManagementSystem.instance.GetPlayerController(i).GetIsDashing() && 
                !PlayersManagementSystem.instance.GetPlayerController(i).GetIsAttacking() && !PlayersManagementSystem.instance.GetPlayerController(i).GetIsRecalling() && !CameraController.Get.movingCamera && LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, i))
            {
                // Returns from Update entirely, so no other player slot is checked this frame.
                if (UI_Manager.instance._DialogueManager.InConversation())
                    return;

                //If an NPC has initial dialogue, check if this the first time interacting with them
                if ((initialDialogue = GetComponent<NPCInitialDialogue>()) != null)
                {
                    // SaveStatus is true only on the first-ever interaction, since it writes its
                    // key at once; the result is read again on each press.
                    hasInitialDialogue = initialDialogue.SaveStatus();
                }

                collectorDialogue = GetComponent<NPCCollectorDialogue>();

                // Consumes the press before any conversation starts.
                UnityEngine.Input.ResetInputAxes();
                LannoDor.Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Interact, i);
                if (hasInitialDialogue)
                {
                    if (DialogueDriven && animator)
                    {
                        animator.SetTrigger(TalkingAnim);
                    }

                    if (isWalking)
                    {
                        // Sets the path follower to Still so the NPC stops while talking.
                        gameObject.GetComponent<NPCPathFollow>().curMoveSpeed = MoveSpeed.Still;
                    }

                    UI_Manager.instance._DialogueManager.StartConversation(initialDialogue.conversation);
                    hasInitialDialogue = false;
                }
                else if(collectorDialogue != null)
                {
                    // Checked only after the initial-dialogue branch is skipped, so a first
                    // meeting is shown before any phase conversation.
                    hasPhaseDialogue = collectorDialogue.PhaseSaveStatus();

                    if (DialogueDriven && animator)
                    {
                        animator.SetTrigger(TalkingAnim);
                    }

                    if (isWalking)
                    {
                        gameObject.GetComponent<NPCPathFollow>().curMoveSpeed = MoveSpeed.Still;
                    }

                    if (hasPhaseDialogue)
                    {
                        UI_Manager.instance._DialogueManager.StartConversation(collectorDialogue.phaseConversation);
                        hasPhaseDialogue = false;
                    }
                    else
                    {
                        // Each time, this overwrites the first line of this NPC's own conversation
                        // with the filled-in progress text, then plays the whole array.
                        conversation[0].Dialogue = collectorDialogue.CollectionConvo();
                        UI_Manager.instance._DialogueManager.StartConversation(conversation);
                    }
                }
                else if (Type == DialogueType.SingleIteration)
                {
                    if (DialogueDriven && animator)
                    {
                        animator.SetTrigger(TalkingAnim);
                    }

                    if (isWalking)
                    {
                        gameObject.GetComponent<NPCPathFollow>().curMoveSpeed = MoveSpeed.Still;
                    }

                    // Each talk starts one line further on and wraps to 0 after the last line, so
                    // with three lines the start order is 0, 1, 2, 0.
                    UI_Manager.instance._DialogueManager.StartConversation(conversation, Type: (int)Type, StartIndex: curDialogueNum);
                    curDialogueNum++;
                    if(curDialogueNum >= conversation.Length)
                    {
                        curDialogueNum = 0;
                    }
                }
                else if(Type == DialogueType.RandomLine)
                {
                    if (DialogueDriven && animator)
                    {
                        animator.SetTrigger(TalkingAnim);
                    }

                    if (isWalking)
                    {
                        gameObject.GetComponent<NPCPathFollow>().curMoveSpeed = MoveSpeed.Still;
                    }

                    UI_Manager.instance._DialogueManager.StartConversation(conversation, Type: (int)Type, StartIndex: curDialogueNum);
                }
                else
                {
                    // The Default type replays the full conversation from its start.
                    if (DialogueDriven && animator)
                    {
                        animator.SetTrigger(TalkingAnim);
                    }

                    if (isWalking)
                    {
                            gameObject.GetComponent<NPCPathFollow>().curMoveSpeed = MoveSpeed.Still;
                    }

                    UI_Manager.instance._DialogueManager.StartConversation(conversation);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // playerNum must be 0 or 1 to fit touchingPlayers.
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
            UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // Hides the prompt before clearing the flag; Update then stops polling this slot.
            UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
        }
    }
}
