/*
 * Keeps each player's weapon, armor pieces and trinket applied to the live player objects, and
 * marks random locked items as unlocked for loot boxes. The equipped state sits in the save's
 * per-player arrays (CurWeapon, EquippedArmorSet, EquippedTrinket), while the spawned weapon
 * models and the weapon skin entries are kept in static arrays here. When players are rebuilt,
 * HubSetup or DungeonWeaponSetup equips the weapon first, then ReRunArmor dresses the model and
 * CheckArmorBonus applies the set effect, which it skips until a weapon is set, and then the
 * trinket is activated. Equipping works in pairs: the old item's passives, trinket effect or
 * models are removed before the new one's are applied.
 */
using System.Collections.Generic;
using ArmorColors;
using PlayerData;
using UnityEngine;

namespace PlayerItems
{
    //Equips the players' weapon, armor, dyes and trinket (stats, passives and models), and unlocks the items loot boxes give.
    //The items live in the save (GameData); what is equipped is kept there too, so it carries over scenes and sessions.
    public class PlayerItemManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; ReRunArmor checks it before reading DefaultArmorSet, so without a live
        /// manager empty slots simply stay empty.
        /// </summary>
        public static PlayerItemManager instance { get; private set; }

        //The save, the same asset as PlayerDataManager.instance.Data
        public static GameData GameData { get { return PlayerDataManager.instance.Data; } }

        /// <summary>
        /// Both return the save's own arrays, indexed by player number, so writing an element here
        /// changes the save.
        /// </summary>
        public static PlayerArmorSet[] EquippedArmorSet { get { return GameData.EquippedArmorSet; } }
        public static TrinketBonus[] EquippedTrinket { get { return GameData.EquippedTrinket; } }
        //The skin of each player's weapon
        public static PlayerItem[] EquippedSword = new PlayerItem[PlayersManagementSystem.MAXPLAYERCOUNT];

        //The armor slots' names, indexed like PlayerArmorType
        public static readonly string[] PlayerArmorDescriptors = { "Helmet", "Cuirass", "Gauntlets", "Greaves", "Spaulders", "Cape" };

        //The set a player is given when nothing of a slot is equipped yet
        public string DefaultArmorSet = "Basic";
        //The weapon a new player starts with in the hub
        public string DefaultStartingWeapon = "Straight Sword";

        /// <summary>
        /// One spawned weapon model per player, not saved; SetWeaponModel destroys the previous one
        /// before it spawns the next.
        /// </summary>
        private static GameObject[] weaponModels = new GameObject[PlayersManagementSystem.MAXPLAYERCOUNT];

        private void Awake()
        {
            // The last manager to wake becomes the instance.
            instance = this;
        }

        #region Setup
        //In the hub: the starting weapon last chosen (or the default), the saved armor and trinket.
        public void HubSetup()
        {
            // Players 0 to playerCount-1 each get the full single-player setup below.
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                HubSetup(i);
            }
        }

        //One player's hub set-up (co-op's second player gets it when it joins)
        public void HubSetup(int playerNum)
        {
            // An empty keycode skips the search, and an unknown one finds nothing, so both fall
            // back to DefaultStartingWeapon; e.g. "" gives the "Straight Sword" entry.
            string skin = GameData.PreviousStartingWeapon[playerNum];
            PlayerItem item = string.IsNullOrEmpty(skin) ? null : GameData.MASTER_WEAPONS_LIST.Find(val => val.Keycode == skin);
            if (item == null)
                item = GameData.MASTER_WEAPONS_LIST.Find(val => val.Keycode == DefaultStartingWeapon);
            //A new player: the last run's weapon has no effects on it to remove
            if (item != null)
                EquipWeapon(WeaponCreationManager.instance.GetStartingWeapon(item.Keycode, (WeaponCreationManager.WeaponType)item.WeaponType), playerNum, false);

            // Armor comes after the weapon because CheckArmorBonus, run at the end of ReRunArmor,
            // returns early while CurWeapon is null.
            ReRunArmor(playerNum, true);
            // Runs after the weapon and armor, and only activates the trinket, since the freshly
            // built player carries no trinket effect to remove.
            DungeonTrinketSetup(true, playerNum);
        }

        //The tutorial is played without a trinket.
        public void TutorialTrinketSetup()
        {
            // Looked up by its Bonus rather than its keycode, then equipped through EquipTrinket,
            // so player 0's current trinket is removed first.
            TrinketBonus none = GameData.MASTER_TRINKET_LIST.Find(val => val.Bonus == "TRINKET_NONE");
            if (none != null)
                EquipTrinket(none.Keycode, 0);
        }

        //A new floor builds new players: the weapons carried are equipped again.
        public static void DungeonWeaponSetup(bool fromHub)
        {
            // Players without a carried weapon are skipped; passing removeOld false makes
            // EquipWeapon activate the passives again even though the weapon is the same object as
            // CurWeapon.
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                if (GameData.CurWeapon[i] != null)
                    EquipWeapon(GameData.CurWeapon[i], i, false);
            }
        }

        //Puts the equipped armor on the (new) player model and applies the set bonus.
        public static void ReRunArmor(int playerNum, bool fromHub)
        {
            PlayerArmorSet set = EquippedArmorSet[playerNum];
            // A missing set is created and written into the save, so the pieces equipped below
            // have a set to go into.
            if (set == null)
            {
                set = new PlayerArmorSet();
                EquippedArmorSet[playerNum] = set;
            }

            // Same slot order as PlayerArmorDescriptors: Head is the Helmet, Chest the Cuirass,
            // and so on down to Cape.
            PlayerArmorType[] types = { PlayerArmorType.Head, PlayerArmorType.Chest, PlayerArmorType.Arms, PlayerArmorType.Legs, PlayerArmorType.Shoulders, PlayerArmorType.Cape };
            for (int t = 0; t < types.Length; t++)
            {
                // An empty slot falls back to the DefaultArmorSet piece of that type; e.g. with no
                // Legs piece, the "Basic" Legs piece is equipped.
                PlayerArmorPiece piece = GetPiece(set, types[t]);
                if (piece == null && instance != null)
                    piece = GameData.MASTER_ARMORPIECES_LIST.Find(val => val.Keycode == instance.DefaultArmorSet && val.Type == types[t]);
                // checkBonus is false for each piece, so the set bonus is worked out once below,
                // after all six slots are filled.
                if (piece != null)
                    EquipArmorPiece(piece.Keycode, piece.Type, playerNum, false);
            }
            // notify is false, so rebuilding a player shows no set bonus message.
            CheckArmorBonus(playerNum, false);
        }

        //A run keeps its trinket from floor to floor; a player without one gets "no trinket".
        public static void DungeonTrinketSetup(bool fromHub, int playerNum)
        {
            // The saved trinket is reused as is; only when there is none is the "TRINKET_NONE"
            // entry taken, and if even that is missing the slot stays null and nothing is
            // activated.
            TrinketBonus trinket = EquippedTrinket[playerNum];
            if (trinket == null)
                trinket = GameData.MASTER_TRINKET_LIST.Find(val => val.Bonus == "TRINKET_NONE");
            if (trinket == null)
                return;

            //The new player has none of its effects yet: only activate it
            EquippedTrinket[playerNum] = trinket;
            // SetTrinket is called before ActivateTrinket here, in the same order EquipTrinket
            // uses.
            trinket.SetTrinket();
            trinket.ActivateTrinket(playerNum);
        }
        #endregion

        #region Weapon
        /// <summary>
        /// The public entry always passes removeOld true, because the player already has the old
        /// weapon's passives applied.
        /// </summary>
        public static void EquipWeapon(WeaponCreationManager.Weapon weapon, int playerNum)
        {
            EquipWeapon(weapon, playerNum, true);
        }

        //Sets the weapon's stats on the player, swaps its passives and shows its model.
        static void EquipWeapon(WeaponCreationManager.Weapon weapon, int playerNum, bool removeOld)
        {
            // Old passives are removed only when the old weapon exists and is a different object;
            // re-equipping the same weapon leaves its passives in place, and the activation below
            // is skipped too, so they are not applied twice.
            WeaponCreationManager.Weapon old = GameData.CurWeapon[playerNum];
            if (removeOld && old != null && old != weapon && old.Passives != null)
            {
                for (int i = 0; i < old.Passives.Count; i++)
                {
                    old.Passives[i].SetPassive();
                    old.Passives[i].RemovePassive(playerNum);
                }
            }

            GameData.CurWeapon[playerNum] = weapon;
            // The master weapon whose keycode matches the weapon's Skin, or null when none
            // matches, in which case SetWeaponModel only clears the model.
            EquippedSword[playerNum] = GameData.MASTER_WEAPONS_LIST.Find(val => val.Keycode == weapon.Skin);

            PlayerManager manager = PlayersManagementSystem.instance.GetPlayerManager(playerNum);
            // Damage values add Bonus to Core and cooldowns subtract Bonus from Core, e.g. a Core
            // AoECooldown of 5 with a Bonus of 1 gives 4; speed, knockback and attack speed come
            // from Base, and crit comes only from Bonus. Nothing here clamps the results.
            manager.WeaponStatSetup(weapon.Core.Damage + weapon.Bonus.Damage, weapon.Base.Speed, weapon.Base.Knockback,
                weapon.Core.AoEDamage + weapon.Bonus.AoEDamage, weapon.Core.AoECooldown - weapon.Bonus.AoECooldown,
                weapon.Core.ChargeCooldown - weapon.Bonus.ChargeCooldown, weapon.Core.ChargeDamage + weapon.Bonus.ChargeDamage,
                weapon.Bonus.Crit, weapon.Base.AttackSpeed);

            // True for setup calls (removeOld false) even with the same weapon object, and for a
            // real swap; false only when the public entry re-equips the current weapon.
            if ((removeOld == false || old != weapon) && weapon.Passives != null)
            {
                for (int i = 0; i < weapon.Passives.Count; i++)
                {
                    weapon.Passives[i].SetPassive();
                    weapon.Passives[i].ActivatePassive(playerNum);
                }
            }

            // Runs after stats and passives are set, and before the model is shown.
            manager.WeaponMasteryCheck(weapon, true);
            SetWeaponModel(EquippedSword[playerNum], playerNum);
        }

        static void SetWeaponModel(PlayerItem item, int playerNum)
        {
            // Clearing first means a player never has more than one weapon model, and a null item
            // leaves none.
            if (weaponModels[playerNum] != null)
                Destroy(weaponModels[playerNum]);
            weaponModels[playerNum] = null;
            if (item == null)
                return;

            PlayerController controller = PlayersManagementSystem.instance.GetPlayerController(playerNum);
            // The animator controller is swapped only when both the animator and the item's
            // controller exist; otherwise the current one stays.
            if (controller.PlayerAnimator != null && item.AnimController != null)
                controller.PlayerAnimator.runtimeAnimatorController = item.AnimController;

            PlayerManager manager = PlayersManagementSystem.instance.GetPlayerManager(playerNum);
            // Two-handed items hang from swordParent2H, the rest from swordParent.
            GameObject parent = item.Is2H ? manager.swordParent2H : manager.swordParent;
            if (item.Object == null || parent == null)
                return;

            GameObject model = Instantiate(item.Object, parent.transform);
            model.transform.localPosition = item.PosOffset;
            model.transform.localRotation = Quaternion.Euler(item.RotOffset);
            // A zero scale offset counts as unset and keeps the prefab's own scale.
            if (item.ScaleOffset != Vector3.zero)
                model.transform.localScale = item.ScaleOffset;
            weaponModels[playerNum] = model;
        }
        #endregion

        #region Armor
        /// <summary>
        /// Returns the first prefab of the matching piece, or null when no piece matches or it has
        /// no prefabs.
        /// </summary>
        public GameObject GetArmorPrefab(string keycode, PlayerArmorType type)
        {
            PlayerArmorPiece piece = GameData.MASTER_ARMORPIECES_LIST.Find(val => val.Keycode == keycode && val.Type == type);
            if (piece == null || piece.Prefabs.Count == 0)
                return null;
            return piece.Prefabs[0];
        }

        /// <summary>
        /// Public equips re-check the set bonus straight away.
        /// </summary>
        public static void EquipArmorPiece(string keycode, PlayerArmorType type, int playerNum)
        {
            EquipArmorPiece(keycode, type, playerNum, true);
        }

        //Equips the piece dyed with the three colours given.
        public static void EquipArmorPiece(string keycode, PlayerArmorType type, ColorsToSet primary, ColorsToSet secondary, ColorsToSet tertiary, int playerNum)
        {
            PlayerArmorPiece piece = GameData.MASTER_ARMORPIECES_LIST.Find(val => val.Keycode == keycode && val.Type == type);
            if (piece == null)
                return;
            // Dyes are stored on the shared master piece, one holder per player index; a missing
            // or short array is replaced, which drops every player's colours on that piece.
            if (piece.Colors == null || piece.Colors.Length < PlayersManagementSystem.MAXPLAYERCOUNT)
                piece.Colors = new PlayerArmorPiece.ColorsHolder[PlayersManagementSystem.MAXPLAYERCOUNT];
            // SpawnModel reads these as _Colors[0], [1] and [2] for the primary, secondary and
            // tertiary dye, so the order matters.
            piece.Colors[playerNum]._Colors = new ColorsToSet[] { primary, secondary, tertiary };
            EquipArmorPiece(keycode, type, playerNum, true);
        }

        static void EquipArmorPiece(string keycode, PlayerArmorType type, int playerNum, bool checkBonus)
        {
            // An unknown keycode or type only logs a warning; the slot and its models are left as
            // they were.
            PlayerArmorPiece piece = GameData.MASTER_ARMORPIECES_LIST.Find(val => val.Keycode == keycode && val.Type == type);
            if (piece == null)
            {
                Debug.LogWarning("PlayerItemManager: no " + type + " piece '" + keycode + "'");
                return;
            }

            PlayerArmorSet set = EquippedArmorSet[playerNum];
            if (set == null)
            {
                set = new PlayerArmorSet();
                EquippedArmorSet[playerNum] = set;
            }

            //Takes the models of the slot off the player
            PlayerArmorPiece old = GetPiece(set, type);
            // The slot's old models come off, and the new piece's own models are cleared too, so
            // re-equipping the same piece, e.g. after a dye change, does not leave duplicates.
            if (old != null)
                ClearModels(old, playerNum);
            ClearModels(piece, playerNum);

            set.AddPiece(piece);

            PlayerManager manager = PlayersManagementSystem.instance.GetPlayerManager(playerNum);
            List<Transform> parents = GetParents(manager, type);
            // Prefab i spawns under parents[i]; a prefab with no matching parent is skipped
            // because SpawnModel returns null.
            for (int i = 0; i < piece.Prefabs.Count; i++)
            {
                GameObject model = SpawnModel(piece, i, parents, playerNum);
                if (model == null)
                    continue;
                Models(piece, playerNum).Add(model);
                // Each spawned model's renderers are handed to the player manager along with
                // recording the model in the piece's list.
                manager.AddMesh(model.GetComponentsInChildren<Renderer>());
            }

            if (checkBonus)
                CheckArmorBonus(playerNum, false);
        }

        //Dresses an NPC (the co-op partner waiting in the dungeon) in player 2's piece.
        public static void AddArmorPieceNPC(PlayerArmorPiece piece, List<Transform> parents)
        {
            // Uses player index 1's dyes; the models are neither recorded in the piece's lists nor
            // passed to AddMesh, so ClearModels never removes them.
            if (piece == null)
                return;
            for (int i = 0; i < piece.Prefabs.Count; i++)
                SpawnModel(piece, i, parents, 1);
        }

        static GameObject SpawnModel(PlayerArmorPiece piece, int index, List<Transform> parents, int playerNum)
        {
            // Returns null for a missing prefab, a missing parent list, an index past the parents,
            // or a null parent.
            if (piece.Prefabs[index] == null || parents == null || index >= parents.Count || parents[index] == null)
                return null;

            GameObject model = Instantiate(piece.Prefabs[index], parents[index]);
            // Position offsets are optional per prefab; without one the model keeps the prefab's
            // local transform under its parent.
            if (index < piece.Positions.Count && piece.Positions[index] != null)
            {
                PositionOffset offset = piece.Positions[index];
                model.transform.localPosition = offset.PosOffset;
                model.transform.localRotation = Quaternion.Euler(offset.RotOffset);
                if (offset.ScaleOffset != Vector3.zero)
                    model.transform.localScale = offset.ScaleOffset;
            }

            ArmorColorSetPiece colors = model.GetComponent<ArmorColorSetPiece>();
            // Colours are applied only when the model has an ArmorColorSetPiece and the piece
            // holds colours for this player; a colour with no dye in the list yields a null dye
            // from GetDyeFromEnum.
            if (colors != null && piece.Colors != null && playerNum < piece.Colors.Length && piece.Colors[playerNum]._Colors != null)
            {
                colors.PrimaryDye = GetDyeFromEnum(piece.Colors[playerNum]._Colors[0]);
                colors.SecondaryDye = GetDyeFromEnum(piece.Colors[playerNum]._Colors[1]);
                colors.TertiaryDye = GetDyeFromEnum(piece.Colors[playerNum]._Colors[2]);
                colors.SetMeshColors();
            }
            return model;
        }

        static void ClearModels(PlayerArmorPiece piece, int playerNum)
        {
            // Destroys every tracked model of the piece for this player and then empties the list,
            // so the list holds only the models spawned since.
            List<GameObject> models = Models(piece, playerNum);
            for (int i = 0; i < models.Count; i++)
            {
                if (models[i] != null)
                    Destroy(models[i]);
            }
            models.Clear();
        }

        //The models of a piece on each player (made for pieces the serializer built without them)
        static List<GameObject> Models(PlayerArmorPiece piece, int playerNum)
        {
            // Makes sure the per-player lists exist for player indices 0 and 1, and fills in a
            // null entry before returning it.
            if (piece.InGameObjects == null || piece.InGameObjects.Length < 2)
                piece.InGameObjects = new[] { new List<GameObject>(), new List<GameObject>() };
            if (piece.InGameObjects[playerNum] == null)
                piece.InGameObjects[playerNum] = new List<GameObject>();
            return piece.InGameObjects[playerNum];
        }

        static PlayerArmorPiece GetPiece(PlayerArmorSet set, PlayerArmorType type)
        {
            // Any type not listed, including Cape, returns CapePiece.
            switch (type)
            {
                case PlayerArmorType.Head: return set.HeadPiece;
                case PlayerArmorType.Chest: return set.ChestPiece;
                case PlayerArmorType.Arms: return set.ArmsPiece;
                case PlayerArmorType.Legs: return set.LegsPiece;
                case PlayerArmorType.Shoulders: return set.ShouldersPiece;
                default: return set.CapePiece;
            }
        }

        /// <summary>
        /// Same mapping as GetPiece, giving the player manager's transforms for the slot.
        /// </summary>
        static List<Transform> GetParents(PlayerManager manager, PlayerArmorType type)
        {
            switch (type)
            {
                case PlayerArmorType.Head: return manager.headparent;
                case PlayerArmorType.Chest: return manager.chestParent;
                case PlayerArmorType.Arms: return manager.armsParents;
                case PlayerArmorType.Legs: return manager.legsParents;
                case PlayerArmorType.Shoulders: return manager.shouldersParents;
                default: return manager.capeParent;
            }
        }

        //The set bonus: the five pieces of the body (the cape aside) all of one set give that set's effect.
        //The bonuses need the weapon (the masteries read it): without one the player is not set up yet.
        public static void CheckArmorBonus(int playerNum, bool notify)
        {
            // Returning here skips the clearing too, so any bonus already applied stays until a
            // weapon is set.
            if (GameData.CurWeapon[playerNum] == null)
                return;
            // All bonuses are cleared first, so a mixed or incomplete set ends up with none.
            ArmorBonusEffects.ClearAllBonuses(playerNum);

            PlayerArmorSet set = EquippedArmorSet[playerNum];
            // Only the five body slots are checked; the cape never affects the bonus.
            if (set == null || set.HeadPiece == null || set.ChestPiece == null || set.ArmsPiece == null || set.LegsPiece == null || set.ShouldersPiece == null)
                return;

            string keycode = set.HeadPiece.Keycode;
            // E.g. all five pieces "Celtic" gives CelticEffect, while a Celtic head with a Basic
            // chest returns here with no bonus.
            if (set.ChestPiece.Keycode != keycode || set.ArmsPiece.Keycode != keycode || set.LegsPiece.Keycode != keycode || set.ShouldersPiece.Keycode != keycode)
                return;

            // Matched by the set keycode, the same keycode the armor pieces share.
            switch (keycode)
            {
                case "Basic": ArmorBonusEffects.BasicEffect(playerNum); break;
                case "Amphibious": ArmorBonusEffects.AmphibiousEffect(playerNum); break;
                case "Biongon": ArmorBonusEffects.BiongonEffect(playerNum); break;
                case "Ramshackle": ArmorBonusEffects.RamshackleEffect(playerNum); break;
                case "Knightmare": ArmorBonusEffects.KnightmareEffect(playerNum); break;
                case "Crusader": ArmorBonusEffects.CrusaderEffect(playerNum); break;
                case "Buccaneer": ArmorBonusEffects.BuccaneerEffect(playerNum); break;
                case "SeaPlate": ArmorBonusEffects.SeaPlateEffect(playerNum); break;
                case "Vanguard": ArmorBonusEffects.VanguardEffect(playerNum); break;
                case "Celtic": ArmorBonusEffects.CelticEffect(playerNum); break;
                case "Horned": ArmorBonusEffects.HornedEffect(playerNum); break;
                case "Commoner": ArmorBonusEffects.CommonerEffect(playerNum); break;
                case "Ronin": ArmorBonusEffects.RoninEffect(playerNum); break;
                // A set with no case here gets no effect and no notification.
                default: return;
            }

            // Notified only when the caller asks for it; ReRunArmor passes false.
            if (notify)
                UI.UI_Manager.instance._NotificationUI.Notification(keycode + " Set Bonus", playerNum, default(Color), -1f);
        }

        //The colour of a dye, as the dye list holds it (null if no dye of that colour exists).
        public static ArmorColor GetDyeFromEnum(ColorsToSet color)
        {
            // Takes the first dye whose colour has that Name, skipping dyes with no colour.
            ArmorDye dye = GameData.MASTER_ARMORDYE_LIST.Find(val => val.Color != null && val.Color.Name == color);
            return dye != null ? dye.Color : null;
        }
        #endregion

        #region Unlocks
        //Each unlock takes one random item of its kind still locked; the keycode and icon tell the loot box what it gave.
        public static void UnlockWeapon(WeaponCreationManager.WeaponClass weaponClass, out string keycode, out Sprite icon)
        {
            // Only entries allowed in the build, still locked and of the requested class are
            // candidates; with none, the keycode is an empty string, the icon null and nothing is
            // unlocked.
            PlayerItem item = PickLocked(GameData.MASTER_WEAPONS_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked && val.Class == weaponClass));
            keycode = item != null ? item.Keycode : string.Empty;
            icon = item != null ? item.Icon : null;
            // The flag is set on the master list entry, so the unlock is recorded in the save.
            if (item != null)
                item.IsUnlocked = true;
        }

        public static void UnlockArmorPiece(out string keycode, out Sprite icon)
        {
            // Any still-locked piece allowed in the build can come out, whatever its slot or set.
            PlayerArmorPiece piece = PickLocked(GameData.MASTER_ARMORPIECES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked));
            //Named with its slot ("Celtic Head"), as the loot box shows it
            keycode = piece != null ? piece.Keycode + " " + piece.Type : string.Empty;
            icon = piece != null ? piece.Icon : null;
            if (piece != null)
                piece.IsUnlocked = true;
        }

        public static void UnlockRune(out string keycode, out Sprite icon)
        {
            // Same pattern for passive bonuses: allowed in the build and still locked.
            PassiveBonus rune = PickLocked(GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked));
            keycode = rune != null ? rune.Keycode : string.Empty;
            icon = rune != null ? rune.Icon : null;
            if (rune != null)
                rune.IsUnlocked = true;
        }

        public static void UnlockArmorDye(out string keycode, out Sprite icon)
        {
            // Same pattern for dyes, which GetDyeFromEnum then reads from the same list.
            ArmorDye dye = PickLocked(GameData.MASTER_ARMORDYE_LIST.FindAll(val => val.AllowInBuild && !val.IsUnlocked));
            keycode = dye != null ? dye.Keycode : string.Empty;
            icon = dye != null ? dye.Icon : null;
            if (dye != null)
                dye.IsUnlocked = true;
        }

        static T PickLocked<T>(List<T> locked) where T : class
        {
            if (locked.Count == 0)
                return null;
            // Random.Range with ints excludes the maximum, so a list of 3 gives index 0, 1 or 2.
            return locked[Random.Range(0, locked.Count)];
        }
        #endregion

        #region Trinket
        //Swaps the player's trinket: the old one's effect is removed, the new one's applied.
        public static void EquipTrinket(string keycode, int playerNum)
        {
            // An unknown keycode returns before anything changes, leaving the old trinket active.
            TrinketBonus trinket = GameData.MASTER_TRINKET_LIST.Find(val => val.Keycode == keycode);
            if (trinket == null)
                return;

            TrinketBonus old = EquippedTrinket[playerNum];
            // The old trinket's effect is removed before the new one is activated; re-equipping
            // the same trinket removes and then reactivates it.
            if (old != null)
            {
                old.SetTrinket();
                old.RemoveTrinket(playerNum);
            }

            EquippedTrinket[playerNum] = trinket;
            trinket.SetTrinket();
            trinket.ActivateTrinket(playerNum);
        }
        #endregion
    }
}
