/*
 * Sells one kind of loot chest for boss currency, chosen by lootType. Awake creates the four
 * persistent per-kind purchase counters if they are missing, works out how many chests are left to
 * sell and the opening price, and puts that price into the dialogue. CheckAble allows a purchase
 * when the balance covers the price. SelectObject then charges the player, grants the chest,
 * raises the counter and sets the next price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DungeonNPC
{
    public class BossCoreShop : DungeonNPCBase
    {
        /// <summary>
        /// Chooses the item list, chest counter, PlayerPrefs key and price curve that each switch
        /// below uses.
        /// </summary>
        public LootType lootType;
        /// <summary>
        /// Chests left to sell: items of this kind that are allowed in the build and not yet
        /// unlocked, minus chests of this kind already held. The result is zero or negative if held
        /// chests outnumber those items.
        /// </summary>
        int availableBoxes;
        /// <summary>
        /// Current price in Ultra Cores, read by CheckAble and charged in SelectObject.
        /// </summary>
        int Cost;
        public Selector.LootboxSelect lootboxSelect;

        public enum LootType
        {
            Dye,
            Enchant,
            Armor,
            Weapon
        }

        protected override void Awake()
        {
            base.Awake();

            // Only LB_C is checked, so all four counters are created together the first time and
            // are never reset here.
            if(!PlayerPrefs.HasKey("LB_C"))
            {
                PlayerPrefs.SetInt("LB_C", 0);
                PlayerPrefs.SetInt("LB_U", 0);
                PlayerPrefs.SetInt("LB_R", 0);
                PlayerPrefs.SetInt("LB_E", 0);
            }

            switch (lootType)
            {
                case LootType.Dye:

                    availableBoxes = PlayerItems.PlayerItemManager.GameData.MASTER_ARMORDYE_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItems.PlayerItemManager.GameData.CommonLootBoxes;
                    // The price grows with past purchases, is capped, and the cast truncates it.
                    // For example, LB_C = 5 gives 2 + 0.5 = 2.5, which becomes 2; from LB_C = 20
                    // the price stays at 4.
                    Cost = (int)Mathf.Min(2 + (.1f * PlayerPrefs.GetInt("LB_C")), 4);
                    conversation[0].Dialogue = "Ah, a Dye Chest! Fully customize your armor! I'll part with one Dye Chest for " + Cost + " Ultra Cores.";
                    break;
                case LootType.Enchant:

                    availableBoxes = PlayerItems.PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItems.PlayerItemManager.GameData.UncommonLootBoxes;
                    Cost = (int)Mathf.Min(3 + (.15f * PlayerPrefs.GetInt("LB_U")), 6);
                    conversation[0].Dialogue = "That's an Enchantment Chest! For " + Cost + " Ultra Cores you can have one Enchantment Chest.";
                    break;
                case LootType.Armor:

                    availableBoxes = PlayerItems.PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItems.PlayerItemManager.GameData.RareLootBoxes;
                    Cost = (int)Mathf.Min(5 + (.25f * PlayerPrefs.GetInt("LB_R")), 10);
                    conversation[0].Dialogue = "An Armor Chest, good eye! Defend yourself in style. It'll be " + Cost + " Ultra Cores for just one Armor Chest.";
                    break;
                case LootType.Weapon:

                    availableBoxes = PlayerItems.PlayerItemManager.GameData.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItems.PlayerItemManager.GameData.EpicLootBoxes;
                    // For example, LB_E = 3 gives 6 + 0.9 = 6.9, which becomes 6; the cap of 12 is
                    // reached at LB_E = 20.
                    Cost = (int)Mathf.Min(6 + (.3f * PlayerPrefs.GetInt("LB_E")), 12);
                    conversation[0].Dialogue = "My finest item, a Weapon Chest! A Weapon Chest costs " + Cost + " Ultra Cores.";
                    break;
            }

            // Passes the computed stock to the base class's Uses.
            Uses = availableBoxes;
        }

        public override bool CheckAble()
        {
            // Passes when the balance equals the price or exceeds it; for example, 4 cores against
            // a cost of 4 is allowed.
            if ((PlayerData.PlayerDataManager.instance.Data.BossCurrency - Cost) >= 0)
            {
                return true;
            }
            return false;
        }

        public override void SelectObject()
        {
            // Charges the current price and shows the new balance in the UI.
            PlayerData.PlayerDataManager.instance.Data.BossCurrency -= Cost;
            UI.UI_Manager.instance.UpdateBossCurrency(PlayerData.PlayerDataManager.instance.Data.BossCurrency);

            switch (lootType)
            {
                case LootType.Dye:
                    PlayerData.PlayerDataManager.instance.Data.CommonLootBoxes++;
                    UI.UI_Manager.instance._NotificationUI.Notification("Dye Chest +1", 0);
                    // Stores the purchase count that drives later prices for this chest kind.
                    PlayerPrefs.SetInt("LB_C", PlayerPrefs.GetInt("LB_C") + 1);


                    break;
                case LootType.Enchant:
                    PlayerData.PlayerDataManager.instance.Data.UncommonLootBoxes++;
                    UI.UI_Manager.instance._NotificationUI.Notification("Enchantment Chest +1", 0);
                    PlayerPrefs.SetInt("LB_U", PlayerPrefs.GetInt("LB_U") + 1);
                    break;
                case LootType.Armor:
                    PlayerData.PlayerDataManager.instance.Data.RareLootBoxes++;
                    UI.UI_Manager.instance._NotificationUI.Notification("Armor Chest +1", 0);
                    PlayerPrefs.SetInt("LB_R", PlayerPrefs.GetInt("LB_R") + 1);
                    break;
                case LootType.Weapon:
                    PlayerData.PlayerDataManager.instance.Data.EpicLootBoxes++;
                    UI.UI_Manager.instance._NotificationUI.Notification("Weapon Chest +1", 0);
                    PlayerPrefs.SetInt("LB_E", PlayerPrefs.GetInt("LB_E") + 1);
                    break;
            }

            // The pickup sound is skipped when no AudioHQ instance exists.
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Player_Pickup_Loot();
            }

            this.animator.SetTrigger(this.UseAnim);
            endConvo = responseConvo[0];

            // One fewer chest of this kind is left to sell.
            availableBoxes--;

            switch (lootType)
            {
                case LootType.Dye:

                    // This runs after the counter increment, so the new price includes this
                    // purchase, and the slope is twice Awake's. For example, LB_C = 1 gives 2.2,
                    // which becomes 2; LB_C = 5 gives exactly 3; the cap of 4 is reached at LB_C =
                    // 10.
                    Cost = (int)Mathf.Min(2 + (.2f * PlayerPrefs.GetInt("LB_C")), 4);
                    conversation[0].Dialogue = "Want another Dye Chest? It'll cost " + Cost + " Ultra Cores.";
                    break;
                case LootType.Enchant:

                    Cost = (int)Mathf.Min(3 + (.3f * PlayerPrefs.GetInt("LB_U")), 6);
                    conversation[0].Dialogue = "Another Enchantment Chest? That'll be " + Cost + " Ultra Cores.";
                    break;
                case LootType.Armor:
                    // For example, LB_R = 3 gives 6.5, which becomes 6; the cap of 10 is reached
                    // at LB_R = 10.
                    Cost = (int)Mathf.Min(5 + (.5f * PlayerPrefs.GetInt("LB_R")), 10);
                    conversation[0].Dialogue = "Want more armor? The next Armor Chest will " + Cost + " Ultra Cores.";
                    break;
                case LootType.Weapon:
                    Cost = (int)Mathf.Min(6 + (.6f * PlayerPrefs.GetInt("LB_E")), 12);
                    conversation[0].Dialogue = "Looking for more weapons? To get another Weapon Chest you'll have to trade " + Cost + " Ultra Cores.";
                    break;
            }
            // Runs the selector's Setup after the purchase and repricing.
            lootboxSelect.Setup();
        }
    }
}
