/*
 * Picks up to three shop objects allowed at the current difficulty and enables them. Each placed
 * shop is turned to a fixed angle set by its slot.
 */
using DungeonData;
using PlayerData;
using UnityEngine;

public class DungeonShop : MonoBehaviour
{
    [SerializeField]
    private Shop[] Shops;
    void Awake()
    {
        int startnum = 3;
        int ffcount = 0;
        for (int i = 0; i < Shops.Length; i++)
        {
            // Every shop starts disabled, so being active later means it was picked this pass.
            Shops[i].obj.SetActive(false);
        }
        // Each pass lowers startnum whether or not a shop is placed, so the loop runs exactly
        // three times.
        while (startnum > 0)
        {
            int tries = 0;
            int shopnum = Random.Range(0, Shops.Length);
            // The pick is redrawn while the shop needs a higher difficulty ordinal or is already
            // active, up to 100 times.
            while ((Shops[shopnum].minDungeonNum > (int)PlayerDataManager._CurrentDifficulty || Shops[shopnum].obj.activeInHierarchy) && tries < 100)
            {
                shopnum = Random.Range(0, Shops.Length);
                tries++;
            }
            // If no valid shop turns up, the slot is given up but ffcount still advances, so later
            // shops take the next angle.
            if (Shops[shopnum].minDungeonNum > (int)PlayerDataManager._CurrentDifficulty || Shops[shopnum].obj.activeInHierarchy)
            {
                ffcount++;
                startnum--;
            }
            else
            {
                Shops[shopnum].obj.SetActive(true);

                // ffcount picks the yaw: slot 0 turns 45 degrees, slot 1 turns -45 and slot 2
                // turns 135.
                if (ffcount == 0)
                {
                    Shops[shopnum].obj.transform.eulerAngles = new Vector3(0, 45, 0);
                }
                else if (ffcount == 1)
                {
                    Shops[shopnum].obj.transform.eulerAngles = new Vector3(0, -45, 0);
                }
                else if (ffcount == 2)
                {
                    Shops[shopnum].obj.transform.eulerAngles = new Vector3(0, 135, 0);
                }
                ffcount++;
                startnum--;
            }
        }
    }

    void Update()
    {

    }

    [System.Serializable]
    private class Shop
    {
        public GameObject obj;
        /// <summary>
        /// A shop is eligible only when this is at most the current difficulty's enum ordinal.
        /// </summary>
        public int minDungeonNum;
    }
}
