/*
 * Decides and spawns drops: health and shield pickups, loot boxes, item boxes, a trinket stand and
 * boss currency, and it also turns an opened loot box into unlocked items. Spawn methods roll a
 * count and a type, then place prefabs loaded from Resources through ObjectPoolingManager at fixed
 * heights around a position or transform. A loot box tier is chosen by counting the still-locked,
 * build-allowed items in each GameData master list, subtracting the boxes of that tier already
 * counted, and drawing from a list weighted by what remains. GetLootBoxLoot later rolls how many
 * items a tier gives, unlocks them through PlayerItemManager and invokes
 * PlayerDataManager.SetupEvent. Most random draws in this class come right after SetSeed, which
 * reseeds Unity's generator from the clock.
 */
using Pickups;
using PlayerData;
using PlayerItems;
using DralaVia.Pooling;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Loot
{
    /// <summary>
    /// All members are static, so callers use the class without an instance; deriving from
    /// MonoBehaviour lets SpawnTrinketStand call the inherited Object.Instantiate directly.
    /// </summary>
    public class LootManager : MonoBehaviour
    {

        /// <summary>
        /// Base number of pickups per roll; Roll_Number returns this value or 2.
        /// </summary>
        public static readonly int LOOTMIN = 1;
        /// <summary>
        /// Base chance out of 1000 that feeds RollItem; Roll_Number uses it minus 50, so a
        /// threshold of 75 before Luck is applied.
        /// </summary>
        public static readonly int ITEMWEIGHT = 125;

        public static int TOTALWEIGHT = 0;
        public static int BOSSWEIGHT = 0;
        public static int SHOPWEIGHT = 0;

        static void SetSeed()
        {
            // Reseeds Unity's global generator from the current tick count cast to int, so the
            // draw that follows depends on the clock at the moment of the call.
            Random.seed = (int)System.DateTime.Now.Ticks;
        }

        /// <summary>
        /// Returns how many pickups to spawn, 1 or 2. With Luck 1.0, RollItem(75) succeeds for
        /// rolls 0 to 75, which is 76 of 1000, so a second pickup comes about 7.6% of the time.
        /// </summary>
        static int Roll_Number()
        {
            SetSeed();
            int output = LOOTMIN;
            bool roll = RollItem(ITEMWEIGHT - 50);
            if (roll)
                output = 2;

            return output;
        }

        /// <summary>
        /// Succeeds when a roll from 0 to 999 is at or below weight scaled by player 0's Luck and
        /// truncated to int. The comparison is inclusive, so weight 75 with Luck 2.0 gives
        /// threshold 150 and 151 winning values out of 1000.
        /// </summary>
        static bool RollItem(int weight)
        {
            SetSeed();
            int rollNumber = Random.Range(0, 1000);
            if (rollNumber <= (int)((float)weight * PlayersManagementSystem.instance.GetPlayerManager(0).Luck))
                return true;

            return false;
        }

        /// <summary>
        /// The three weights are cumulative upper bounds on a roll from 0 to 999. With 500, 800 and
        /// 950, rolls 0 to 500 give Common, 501 to 800 Uncommon, 801 to 950 Rare, and 951 to 999
        /// Epic.
        /// </summary>
        static LootBoxTypes RollLootbox(int commonWeight, int uncommonWeight, int rareWeight)
        {
            SetSeed();
            int roll = Random.Range(0, 1000);

            if (roll <= commonWeight)
                return LootBoxTypes.Common;
            else if (roll > commonWeight && roll <= uncommonWeight)
                return LootBoxTypes.Uncommon;
            else if (roll > uncommonWeight && roll <= rareWeight)
                return LootBoxTypes.Rare;
            else if (roll > rareWeight)
                return LootBoxTypes.Epic;

            return LootBoxTypes.Common;
        }

        /// <summary>
        /// Spawns one or two pickups stacked at pos, at a fixed height of 1.75. Each pickup gets
        /// its own type from PickupManager.Roll, and a type other than Health or Shield spawns
        /// nothing for that pass.
        /// </summary>
        public static void SpawnPickup(Vector3 pos)
        {
            int number = Roll_Number();

            for (int i = 0; i < number; i++)
            {
                Pickup.PickupType type = PickupManager.Roll();
                switch (type)
                {
                    case Pickup.PickupType.Health:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"), new Vector3(pos.x, 1.75f, pos.z), Quaternion.identity);
                        break;
                    case Pickup.PickupType.Shield:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"), new Vector3(pos.x, 1.75f, pos.z), Quaternion.identity);
                        break;
                }
            }
        }

        /// <summary>
        /// Same as SpawnPickup, except the count is one higher, so two or three pickups.
        /// </summary>
        public static void SpawnPickupAberrant(Vector3 pos)
        {
            int number = Roll_Number() + 1;

            for (int i = 0; i < number; i++)
            {
                Pickup.PickupType type = PickupManager.Roll();
                switch (type)
                {
                    case Pickup.PickupType.Health:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"), new Vector3(pos.x, 1.75f, pos.z), Quaternion.identity);
                        break;
                    case Pickup.PickupType.Shield:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"), new Vector3(pos.x, 1.75f, pos.z), Quaternion.identity);
                        break;
                }
            }
        }

        /// <summary>
        /// A boss first gets one guaranteed health pickup. Then one or two rolled pickups spawn
        /// around trans, and one loot box may spawn to its right if any tier still has items left
        /// to give.
        /// </summary>
        public static void SpawnPickupTreasure(Transform trans, bool isBoss, PlayerDataManager.DifficultyTypes difficulty)
        {
            if (isBoss)
                ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"),
                    new Vector3(trans.position.x, 1.75f, trans.position.z), trans.rotation);

            int number = Roll_Number();
            Vector3 spawnPos = trans.position;

            for (int i = 0; i < number; i++)
            {
                Pickup.PickupType type = PickupManager.Roll();

                // The first pickup goes one unit behind the transform and any later one goes one
                // unit in front, so two pickups do not overlap.
                if (i == 0)
                    spawnPos = trans.position - trans.forward;
                else
                    spawnPos = trans.position + trans.forward;

                switch (type)
                {
                    case Pickup.PickupType.Health:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"),
                            new Vector3(spawnPos.x, 1.75f, spawnPos.z), trans.rotation);
                        break;
                    case Pickup.PickupType.Shield:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"),
                            new Vector3(spawnPos.x, 1.75f, spawnPos.z), trans.rotation);
                        break;
                }
            }

            // work out the number of loot boxes left in the game
            int commonLeft = PlayerItemManager.GameData.MASTER_ARMORDYE_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.CommonLootBoxes;
            // Each tier maps to one master list: Common to dyes, Uncommon to passive bonuses, Rare
            // to armor pieces, Epic to weapons. The result can be zero or negative once as many
            // boxes have been counted as there are items left.
            int uncommonLeft = PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.UncommonLootBoxes;
            int rareLeft = PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.RareLootBoxes;
            int epicLeft = PlayerItemManager.GameData.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.EpicLootBoxes;

            // Each remaining item adds one entry, so the chance of a tier is proportional to what
            // it has left. With 3 commons and 1 epic left, Common is drawn 3 times in 4 and Epic
            // once. Tiers at zero or below add nothing.
            List<LootBoxTypes> potentialDrops = new List<LootBoxTypes>();
            if (commonLeft > 0)
            {
                for (int i = 0; i < commonLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Common);
            }
            if (uncommonLeft > 0)
            {
                for (int i = 0; i < uncommonLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Uncommon);
            }
            if (rareLeft > 0)
            {
                for (int i = 0; i < rareLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Rare);
            }
            if (epicLeft > 0)
            {
                for (int i = 0; i < epicLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Epic);
            }
            // An empty list means every tier is used up, and then no box spawns and no counter
            // changes.
            if (potentialDrops.Count > 0)
            {
                SetSeed();
                LootBoxTypes loot = potentialDrops[Random.Range(0, potentialDrops.Count)];
                PlayerDataManager.instance.Analytics.AddLootBox(loot);

                // The box is placed one unit along trans.right and faces that way.
                // LootBoxEndGameGroups is indexed 0 to 3 in Common, Uncommon, Rare, Epic order,
                // matching the counters raised next to it.
                switch (loot)
                {
                    case LootBoxTypes.Common:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Lootbox_Common"),
                            new Vector3(trans.position.x, 1.75f, trans.position.z) + trans.right, Quaternion.LookRotation(trans.right, trans.up));
                        PlayerDataManager.instance.Data.CommonLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[0].Amount++;
                        break;
                    case LootBoxTypes.Uncommon:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Lootbox_Uncommon"),
                            new Vector3(trans.position.x, 1.75f, trans.position.z) + trans.right, Quaternion.LookRotation(trans.right, trans.up));
                        PlayerDataManager.instance.Data.UncommonLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[1].Amount++;
                        break;
                    case LootBoxTypes.Rare:
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Lootbox_Rare"),
                            new Vector3(trans.position.x, 1.75f, trans.position.z) + trans.right, Quaternion.LookRotation(trans.right, trans.up));
                        PlayerDataManager.instance.Data.RareLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[2].Amount++;
                        break;
                    case LootBoxTypes.Epic:
                        // The Epic box is also shifted one unit along world z, on top of the
                        // sideways offset the other tiers use.
                        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Lootbox_Epic"),
                            new Vector3(trans.position.x, 1.75f, trans.position.z + 1) + trans.right, Quaternion.LookRotation(trans.right, trans.up));
                        PlayerDataManager.instance.Data.EpicLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[3].Amount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a string containing the name of the lootbox raritry that was spawned
        /// </summary>
        public static string DungeonClearSpawnTreasure(PlayerDataManager.DifficultyTypes difficulty)
        {
            // Uses the same tier counts and weighted draw as SpawnPickupTreasure, but only records
            // the result and spawns nothing. The method returns the enum name of the drawn tier,
            // or "none" when no tier has items left.
            int commonLeft = PlayerItemManager.GameData.MASTER_ARMORDYE_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.CommonLootBoxes;
            int uncommonLeft = PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.UncommonLootBoxes;
            int rareLeft = PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.RareLootBoxes;
            int epicLeft = PlayerItemManager.GameData.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count - PlayerItemManager.GameData.EpicLootBoxes;

            List<LootBoxTypes> potentialDrops = new List<LootBoxTypes>();
            if (commonLeft > 0)
            {
                for (int i = 0; i < commonLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Common);
            }
            if (uncommonLeft > 0)
            {
                for (int i = 0; i < uncommonLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Uncommon);
            }
            if (rareLeft > 0)
            {
                for (int i = 0; i < rareLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Rare);
            }
            if (epicLeft > 0)
            {
                for (int i = 0; i < epicLeft; i++)
                    potentialDrops.Add(LootBoxTypes.Epic);
            }
            if (potentialDrops.Count > 0)
            {
                SetSeed();
                LootBoxTypes loot = potentialDrops[Random.Range(0, potentialDrops.Count)];
                PlayerDataManager.instance.Analytics.AddLootBox(loot);

                switch (loot)
                {
                    case LootBoxTypes.Common:

                        PlayerDataManager.instance.Data.CommonLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[0].Amount++;
                        break;
                    case LootBoxTypes.Uncommon:

                        PlayerDataManager.instance.Data.UncommonLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[1].Amount++;
                        break;
                    case LootBoxTypes.Rare:

                        PlayerDataManager.instance.Data.RareLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[2].Amount++;
                        break;
                    case LootBoxTypes.Epic:

                        PlayerDataManager.instance.Data.EpicLootBoxes++;
                        PlayerDataManager.instance.Data.LootBoxEndGameGroups[3].Amount++;
                        break;
                }

                return loot.ToString();
            }

            return "none";
        }

        /// <summary>
        /// Spawn specific number of pickups.. for chests
        /// </summary>
        public static void SpawnLoot(Vector3 pos, Pickup.PickupType type, int num)
        {
            // Places num pickups on a diagonal, each one unit further in x and z, at height 1.25.
            // A num of zero or less spawns nothing, and a type other than Health or Shield spawns
            // nothing.
            for (int i = 0; i < num; i++)
            {
                if (type == Pickup.PickupType.Health)
                    ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"), 
                        new Vector3(pos.x + i, 1.25f, pos.z + i), Quaternion.identity);
                else if (type == Pickup.PickupType.Shield)
                    ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"), 
                        new Vector3(pos.x + i, 1.25f, pos.z + i), Quaternion.identity);
            }
        }

        /// <summary>
        /// Spawns the box 35 units up at pos and turned 135 degrees about the vertical axis. Only a
        /// boss box changes its type, so other boxes keep the prefab's default.
        /// </summary>
        public static void SpawnItemBox(Vector3 pos, bool isBoss = false)
        {
            var spawn = ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/ItemBox"),
                new Vector3(pos.x, 35, pos.z), Quaternion.Euler(0, 135, 0));

            if (isBoss)
                spawn.GetComponent<ItemBox>()._BoxType = ItemBox.BoxType.Boss;
        }

        /// <summary>
        /// The stand is created with Object.Instantiate rather than the pool and stored on
        /// BossLair.instance.trinketSwap. A health pickup goes one unit behind it and one rolled
        /// pickup goes one unit in front, both matching its rotation.
        /// </summary>
        public static void SpawnTrinketStand(Vector3 pos)
        {
            var spawn = Instantiate(Resources.Load<GameObject>("Items/TrinketSwap"),
                new Vector3(pos.x, 0, pos.z), Quaternion.Euler(0, 135, 0)) as GameObject;

            BossLair.instance.trinketSwap = spawn;

            Vector3 behindPos = spawn.transform.position - spawn.transform.forward;
            Vector3 frontPos = spawn.transform.position + spawn.transform.forward;

            ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"),
                            new Vector3(behindPos.x, 1.75f, behindPos.z), spawn.transform.rotation);

            Pickup.PickupType type = PickupManager.Roll();

            switch (type)
            {
                case Pickup.PickupType.Health:
                    ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"),
                        new Vector3(frontPos.x, 1.75f, frontPos.z), spawn.transform.rotation);
                    break;
                case Pickup.PickupType.Shield:
                    ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"),
                        new Vector3(frontPos.x, 1.75f, frontPos.z), spawn.transform.rotation);
                    break;
            }
        }

        public static void SpawnBossCurrency(Vector3 centerPos)
        {
            // The difficulty enum's integer value sets the count. Value 0 gives 1 + ceil(0.5) = 2,
            // value 2 gives 1 + ceil(1.5) = 3, and value 3 gives 1 + 2 = 3.
            int currencyCount = 1 + (int)Mathf.Ceil(((int)PlayerDataManager._CurrentDifficulty + 1) / 2f);

            // If any player has the commoner effect, the boss drops one extra coin half the time.
            // The search stops at the first such player.
            bool anyCommoner = false;
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                if (PlayersManagementSystem.instance.GetPlayerManager(i).hasCommonerEffect)
                {
                    anyCommoner = true;
                    break;
                }
            }
            if (anyCommoner)
            {
                if (Random.value > 0.5f)
                    currencyCount++;
            }

            // Coins are spaced evenly on a circle of radius 2 around centerPos, starting 45
            // degrees back. With 3 coins the step is 120, giving angles -45, 75 and 195.
            float step = 360f / currencyCount;

            for (int i = 0; i < currencyCount; i++)
            {
                Vector3 newPos = Vector3.zero;
                newPos.x = centerPos.x + 2f * Mathf.Sin((step * i - 45f) * Mathf.Deg2Rad);
                newPos.z = centerPos.z + 2f * Mathf.Cos((step * i - 45f) * Mathf.Deg2Rad);

                ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Currency_Boss"), new Vector3(newPos.x, 0f, newPos.z), Quaternion.identity);
            }
        }

        /// <summary>
        /// Rolls the items a box of the given tier holds, unlocks each one, which fills in its
        /// Keycode and Icon, and only then fires SetupEvent so listeners see the new unlocks. A
        /// type outside the four cases returns an empty list, and the event still fires.
        /// </summary>
        public static List<LootBoxLoot> GetLootBoxLoot(LootBoxTypes type)
        {
            List<LootBoxLoot> output = new List<LootBoxLoot>();

            switch (type)
            {
                case LootBoxTypes.Common:
                    output = CommonLootRoll();
                    break;
                case LootBoxTypes.Uncommon:
                    output = UncommonLootRoll();
                    break;
                case LootBoxTypes.Rare:
                    output = RareLootRoll();
                    break;
                case LootBoxTypes.Epic:
                    output = EpicLootRoll();
                    break;
            }

            SetLootData(output);
            PlayerDataManager.SetupEvent.Invoke();

            return output;
        }

        /// <summary>
        /// Always gives one dye. A roll of 7 to 9, a 30% chance, adds a second, but only when more
        /// than one dye is still locked.
        /// </summary>
        static List<LootBoxLoot> CommonLootRoll()
        {
            List<LootBoxLoot> loot = new List<LootBoxLoot>();
            SetSeed();
            int count = 1;
            int roll = Random.Range(0, 10);
            if (roll >= 7)
            {
                if (PlayerItemManager.GameData.MASTER_ARMORDYE_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count > 1)
                    count++;
            }
            for (int i = 0; i < count; i++)
            {
                LootBoxLoot newLoot = new LootBoxLoot();
                newLoot.Type = LootBoxLoot.LootType.Dye;
                loot.Add(newLoot);
            }
            return loot;
        }

        /// <summary>
        /// Always gives one rune. Only a roll of 9, a 10% chance, adds a second, and only when more
        /// than one passive bonus is still locked.
        /// </summary>
        static List<LootBoxLoot> UncommonLootRoll()
        {
            List<LootBoxLoot> loot = new List<LootBoxLoot>();
            SetSeed();
            int count = 1;
            int roll = Random.Range(0, 10);
            if (roll >= 9)
            {
                if (PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count > 1)
                    count++;
            }
            for (int i = 0; i < count; i++)
            {
                LootBoxLoot newLoot = new LootBoxLoot();
                newLoot.Type = LootBoxLoot.LootType.Rune;
                loot.Add(newLoot);
            }
            return loot;
        }

        /// <summary>
        /// Gives one to three armor pieces. A roll of 9 gives three if more than two are locked.
        /// Rolls of 6 to 9 that did not reach three give two if more than one is locked, so a roll
        /// of 9 with only two locked still yields two.
        /// </summary>
        static List<LootBoxLoot> RareLootRoll()
        {
            List<LootBoxLoot> loot = new List<LootBoxLoot>();
            SetSeed();
            int count = 1;
            int roll = Random.Range(0, 10);
            if (roll >= 9)
            {
                if (PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count > 2)
                    count = 3;
            }
            if (roll >= 6 && count < 3)
            {
                if (PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked).Count > 1)
                    count = 2;
            }
            for (int i = 0; i < count; i++)
            {
                LootBoxLoot newLoot = new LootBoxLoot();
                newLoot.Type = LootBoxLoot.LootType.Armor;
                loot.Add(newLoot);
            }
            return loot;
        }

        /// <summary>
        /// Gives exactly one weapon. Its class is drawn from the classes that still have a locked,
        /// build-allowed weapon, one entry per class, so a class with one weapon left is as likely
        /// as a class with many.
        /// </summary>
        static List<LootBoxLoot> EpicLootRoll()
        {
            List<LootBoxLoot> loot = new List<LootBoxLoot>();
            LootBoxLoot newLoot = new LootBoxLoot();
            newLoot.Type = LootBoxLoot.LootType.Weapon;

            bool hasD = PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Find(val => val.AllowInBuild && !val.IsUnlocked && val.Class == WeaponCreationManager.WeaponClass.D) != null ? true : false;
            bool hasC = PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Find(val => val.AllowInBuild && !val.IsUnlocked && val.Class == WeaponCreationManager.WeaponClass.C) != null ? true : false;
            bool hasB = PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Find(val => val.AllowInBuild && !val.IsUnlocked && val.Class == WeaponCreationManager.WeaponClass.B) != null ? true : false;
            bool hasA = PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Find(val => val.AllowInBuild && !val.IsUnlocked && val.Class == WeaponCreationManager.WeaponClass.A) != null ? true : false;
            bool hasS = PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Find(val => val.AllowInBuild && !val.IsUnlocked && val.Class == WeaponCreationManager.WeaponClass.S) != null ? true : false;
            List<WeaponCreationManager.WeaponClass> weaponPool = new List<WeaponCreationManager.WeaponClass>();
            if (hasD)
                weaponPool.Add(WeaponCreationManager.WeaponClass.D);
            if (hasC)
                weaponPool.Add(WeaponCreationManager.WeaponClass.C);
            if (hasB)
                weaponPool.Add(WeaponCreationManager.WeaponClass.B);
            if (hasA)
                weaponPool.Add(WeaponCreationManager.WeaponClass.A);
            if (hasS)
                weaponPool.Add(WeaponCreationManager.WeaponClass.S);
            SetSeed();
            newLoot.Class = weaponPool[Random.Range(0, weaponPool.Count)];
            loot.Add(newLoot);
            return loot;
        }

        /// <summary>
        /// Each unlock call writes the chosen item's key and icon into the entry through out
        /// parameters. LootBoxLoot is a class, so the entries in the caller's list are updated in
        /// place.
        /// </summary>
        static void SetLootData(List<LootBoxLoot> loot)
        {
            for (int i = 0; i < loot.Count; i++)
            {
                switch (loot[i].Type)
                {
                    case LootBoxLoot.LootType.Weapon:
                        PlayerItemManager.UnlockWeapon(loot[i].Class, out loot[i].Keycode, out loot[i].Icon);
                        break;
                    case LootBoxLoot.LootType.Armor:
                        PlayerItemManager.UnlockArmorPiece(out loot[i].Keycode, out loot[i].Icon);
                        break;
                    case LootBoxLoot.LootType.Rune:
                        PlayerItemManager.UnlockRune(out loot[i].Keycode, out loot[i].Icon);
                        break;
                    case LootBoxLoot.LootType.Dye:
                        PlayerItemManager.UnlockArmorDye(out loot[i].Keycode, out loot[i].Icon);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// One item from an opened box. Type and, for weapons, Class come from the tier rolls; Keycode
    /// and Icon are filled in by SetLootData.
    /// </summary>
    public class LootBoxLoot
    {
        public LootType Type;
        public string Keycode;
        /// <summary>
        /// Only EpicLootRoll sets this; other types keep the enum's default value.
        /// </summary>
        public WeaponCreationManager.WeaponClass Class;
        public Sprite Icon;

        public enum LootType
        {
            Weapon,
            Armor,
            Rune,
            Dye
        }
    }
}
