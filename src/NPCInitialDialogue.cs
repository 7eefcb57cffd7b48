/*
 * Marks an NPC's first-meeting conversation as seen in PlayerPrefs, and SaveStatus returns true
 * only when SaveKey was not yet stored.
 */
using UnityEngine;

public class NPCInitialDialogue : MonoBehaviour
{
    public string SaveKey;
    public DialogueManager.ConversationLineData[] conversation;

    public bool SaveStatus()
    {
        if (PlayerPrefs.HasKey(SaveKey))
            return false;

        PlayerPrefs.SetInt(SaveKey, 1);
        PlayerPrefs.Save();

        return true;
    }
}
