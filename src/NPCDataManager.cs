/*
 * Gives each NPC in NPCs a random display name and shows one random item at startup. Names are
 * drawn from fallBackNames and removed once used, so no two NPCs share a name within one scene
 * load.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class NPCDataManager : MonoBehaviour
{
    [System.Serializable]
    public class NPCInfo
    {
        public GameObject npc;

        [HideInInspector]
        public EquippableShopItem[] items;
        [HideInInspector]
        public Text NPCText;
    }

    public NPCInfo[] NPCs;

    List<string> fallBackNames = new List<string>
    {
        "Pelvor", "Quiet Lantern", "Amber Rook", "@TinyFlag", "HollowOak",
        "StormPike", "Glass Barrow", "VelmTor", "plumAndSage", "Orivenn", "Calsto",
        "NiBrell", "Lute Walker", "harbor517", "Fenwicky", "Torl", "Pebble4402",
        "MossyCairnTV", "Yara Quill", "TundraLoft", "Ember Keeper", "BrightFen07", "Olvam", "Marcel Tide", "Questor", "R.Q.T Club", "Veyl1", "Cobalt Drift Crew"
    };

    void Awake()
    {
        for(int i = 0; i < NPCs.Length; i++)
        {
            NPCs[i].NPCText = NPCs[i].npc.GetComponentInChildren<Text>();
            int ranIndex = Random.Range(0, fallBackNames.Count);
            NPCs[i].NPCText.text = fallBackNames[ranIndex];
            fallBackNames.RemoveAt(ranIndex);

            // The true argument includes inactive children, so items hidden in the scene are still
            // found; one of them is then picked at random and activated.
            NPCs[i].items = NPCs[i].npc.GetComponentsInChildren<EquippableShopItem>(true);
            NPCs[i].items[Random.Range(0, NPCs[i].items.Length)].gameObject.SetActive(true);
        }
    }
}
