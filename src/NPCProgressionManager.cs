/*
 * Activates only the NPC group that matches the furthest progress flag in saved player data, and
 * disables the rest at startup.
 */
using PlayerData;
using UnityEngine;

public class NPCProgressionManager : MonoBehaviour
{
    public GameObject[] NPC_Groups;
    int CurrentStage = 0;

    // Use this for initialization
    void Start()
    {
        // The flags are checked from most to least advanced, so the first set flag wins; with none
        // set, the stage stays 0. If NPC_Groups is shorter than the stage, every group is
        // disabled.
        if (PlayerDataManager.instance.Data.TombsCompleted)
        {
            CurrentStage = 4;
        }
        else if (PlayerDataManager.instance.Data.TombsUnlocked)
        {
            CurrentStage = 3;
        }
        else if (PlayerDataManager.instance.Data.MountainTrackUnlocked)
        {
            CurrentStage = 2;
        }
        else if (PlayerDataManager.instance.Data.CoastalTrackUnlocked)
        {
            CurrentStage = 1;
        }

        for (int i = 0; i < NPC_Groups.Length; i++)
        {
            if (i == CurrentStage)
            {
                NPC_Groups[i].SetActive(true);
            }
            else
            {
                NPC_Groups[i].SetActive(false);
            }
        }
    }
}
