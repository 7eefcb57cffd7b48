using PlayerItems;
using UnityEngine;

//The hub table of unopened chests: one chest model per rarity, shown while the player has chests of it.
public class treasureTable : MonoBehaviour
{
    //Common, Uncommon, Rare, Epic
    public GameObject[] boxes = new GameObject[4];

    private void Start()
    {
        checkBox();
    }

    public void checkBox()
    {
        int[] counts =
        {
            PlayerItemManager.GameData.CommonLootBoxes,
            PlayerItemManager.GameData.UncommonLootBoxes,
            PlayerItemManager.GameData.RareLootBoxes,
            PlayerItemManager.GameData.EpicLootBoxes
        };

        for (int i = 0; i < boxes.Length && i < counts.Length; i++)
        {
            if (boxes[i] != null)
                boxes[i].SetActive(counts[i] > 0);
        }
    }
}
