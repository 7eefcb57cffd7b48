/*
 * Holds the game's persistent state in one ScriptableObject and moves it between memory and an
 * encrypted JSON file. LoadData first returns everything to the starting state, then overlays
 * whatever the file holds, then clears the run records; SaveData goes the other way through
 * Capture. Unlocks and equipped items are stored by keycode and matched back against the
 * inspector's master lists, so list order doesn't matter, and saved keycodes that match nothing
 * are dropped. The run data is not part of SaveFile, so it never reaches the file and is cleared
 * on every load, delete and new run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using DungeonData;
using EndGame;
using Enemies;
using PlayerItems;

//The save: the master lists set in the inspector (initial data), the player's progress (saved to an encrypted file),
//and the records of the current run (reset at the hub). One asset, shared by every manager that holds it.
[CreateAssetMenu (fileName = "GameData", menuName = "GameData", order = 1)]
public class GameData : ScriptableObject
{
    private const string SaveFileName = "GameData.sav";
    /// <summary>
    /// The same value is passed to Security.Decrypt when loading and to Security.Encrypt when
    /// saving.
    /// </summary>
    private const string SavePassword = "DralaVia_GameData_Save";
    //A run meets at most one boss per floor; BossLair writes the names by index
    private const int MaxBossesPerRun = 9;

    #region Initial Data
    /// <summary>
    /// These lists come from the inspector; the save only changes IsUnlocked and colours on the
    /// weapon, armour, dye, passive and trinket items they already hold, found by keycode. The stat
    /// bonus and enemy lists are neither saved nor reset here.
    /// </summary>
    [Header("Master lists")]
    public List<PlayerItem> MASTER_WEAPONS_LIST = new List<PlayerItem>();
    public List<PlayerArmorPiece> MASTER_ARMORPIECES_LIST = new List<PlayerArmorPiece>();
    public List<ArmorDye> MASTER_ARMORDYE_LIST = new List<ArmorDye>();
    public List<PassiveBonus> MASTER_PASSIVE_BONUSES_LIST = new List<PassiveBonus>();
    public List<StatBonus> MASTER_STAT_BONUSES_LIST = new List<StatBonus>();
    public List<TrinketBonus> MASTER_TRINKET_LIST = new List<TrinketBonus>();
    public List<EnemyObj> MASTER_ENEMIES_LIST = new List<EnemyObj>();

    [Header("Weapon creation")]
    public List<WeaponCreationManager.BaseWeapon> CustomBaseWeapons = new List<WeaponCreationManager.BaseWeapon>();
    public List<WeaponCreationManager.WeaponCore> CustomCoreWeapons = new List<WeaponCreationManager.WeaponCore>();

    [Header("Dungeon tracks")]
    public DungeonTrackData ForestDungeon;
    public DungeonTrackData CoastalDungeon;
    public DungeonTrackData MountainDungeon;
    #endregion

    #region Save Data
    [Header("Progress")]
    public bool TutorialCompleted;
    public bool CoastalTrackUnlocked;
    public bool MountainTrackUnlocked;
    public bool TombsUnlocked;
    public bool TombsCompleted;
    public bool KickstarterRoomTeleporterIsActivated;
    /// <summary>
    /// Apply copies the saved flags into this array rather than replacing it, so its length stays
    /// the one set here, whatever length the file holds.
    /// </summary>
    public bool[] KickstarterDashEffectIsActivated = new bool[PlayersManagementSystem.MAXPLAYERCOUNT];

    public int BossCurrency;
    public int CommonLootBoxes;
    public int UncommonLootBoxes;
    public int RareLootBoxes;
    public int EpicLootBoxes;
    public int JournalPages;

    public List<string> BossesEncountered = new List<string>();
    public List<string> EnemiesEncountered = new List<string>();

    [Header("Equipped")]
    public PlayerArmorSet[] EquippedArmorSet = new PlayerArmorSet[] { new PlayerArmorSet(), new PlayerArmorSet() };
    public TrinketBonus[] EquippedTrinket = new TrinketBonus[PlayersManagementSystem.MAXPLAYERCOUNT];
    /// <summary>
    /// Apply copies into these two entries, so a longer saved array is cut to two.
    /// </summary>
    public string[] PreviousStartingWeapon = new string[] { string.Empty, string.Empty };
    #endregion

    #region Run Data
    [Header("Current run")]
    public WeaponCreationManager.Weapon[] CurWeapon = new WeaponCreationManager.Weapon[PlayersManagementSystem.MAXPLAYERCOUNT];
    public int BossesDefeated;
    /// <summary>
    /// ResetNonInitialData refills this with nine empty strings, so boss names can be written by
    /// index before any boss is met.
    /// </summary>
    public List<string> BossesThisRun = new List<string>();
    //Keycode, type and prefab are set in the inspector; the amounts count the run
    public List<EndGameEnemyGroup> EnemyEndGameGroups = new List<EndGameEnemyGroup>();
    //Common, Uncommon, Rare, Epic (made if the inspector gives fewer)
    public List<EndGameLootBoxGroup> LootBoxEndGameGroups = new List<EndGameLootBoxGroup>();
    #endregion

    /// <summary>
    /// Recomputed on each access from Unity's per-user persistent data folder.
    /// </summary>
    private static string SaveFilePath { get { return Path.Combine(Application.persistentDataPath, SaveFileName); } }

    //Reads the save file; a missing or unreadable file gives the starting state.
    public void LoadData()
    {
        // Resetting first means any field the file lacks or leaves null keeps its starting value
        // rather than a value left from earlier in the session.
        ResetToStartingState();

        if (File.Exists(SaveFilePath))
        {
            string json = Security.Decrypt(File.ReadAllText(SaveFilePath), SavePassword);
            SaveFile save = null;
            // An empty decrypt result is treated like an unreadable file.
            if (!string.IsNullOrEmpty(json))
            {
                // Only JsonException is caught; a malformed file then leads to the warning below
                // and the game continues from the starting state.
                try { save = JsonSerializer.Deserialize<SaveFile>(json, JsonOptions); }
                catch (JsonException) { save = null; }
            }
            if (save != null)
                Apply(save);
            else
                Debug.LogWarning("GameData: the save file could not be read; starting a new game.");
        }

        // The run records are cleared on every load, whether or not a file was found.
        ResetNonInitialData();
    }

    //Writes the progress to the save file, encrypted.
    public void SaveData()
    {
        // Capture builds copies of the lists and arrays, so the object being serialized shares no
        // collections with the live data.
        string json = JsonSerializer.Serialize(Capture(), JsonOptions);
        // CreateDirectory does nothing when the folder exists; it covers the very first save.
        Directory.CreateDirectory(Application.persistentDataPath);
        // WriteAllText replaces any earlier save in full.
        File.WriteAllText(SaveFilePath, Security.Encrypt(json, SavePassword));
    }

    //Deletes the save file and puts the data back to the starting state.
    public void DeleteSaveFile()
    {
        if (File.Exists(SaveFilePath))
            File.Delete(SaveFilePath);

        // The in-memory data is reset too, so a later SaveData writes a new-game file instead of
        // the old progress.
        ResetToStartingState();
        ResetNonInitialData();
    }

    //Clears the records of the run (called when a new run starts from the hub).
    public void ResetNonInitialData()
    {
        BossesDefeated = 0;
        BossesThisRun = new List<string>();
        // One empty slot per possible boss; writers assign names at an index, so the slots must
        // exist before the run starts.
        for (int i = 0; i < MaxBossesPerRun; i++)
            BossesThisRun.Add(string.Empty);
        // Only Amount is cleared; the keycode, type and prefab set in the inspector stay.
        for (int i = 0; i < EnemyEndGameGroups.Count; i++)
            EnemyEndGameGroups[i].Amount = 0;
        //The loot box counters are read by index: Common, Uncommon, Rare, Epic
        string[] boxKeycodes = { "Common", "Uncommon", "Rare", "Epic" };
        // Pads the list to four groups, naming each new one by its position: with two groups from
        // the inspector, the loop adds "Rare" then "Epic". Groups already present keep their
        // keycodes unchecked.
        while (LootBoxEndGameGroups.Count < boxKeycodes.Length)
            LootBoxEndGameGroups.Add(new EndGameLootBoxGroup { Keycode = boxKeycodes[LootBoxEndGameGroups.Count] });
        for (int i = 0; i < LootBoxEndGameGroups.Count; i++)
            LootBoxEndGameGroups[i].Amount = 0;
    }

    //The armour pieces the data ships unlocked (the starting set), as first read
    private List<PlayerArmorPiece> startingArmor;

    /// <summary>
    /// Puts progress back to a new game. LoadData and DeleteSaveFile both call it before anything
    /// else.
    /// </summary>
    private void ResetToStartingState()
    {
        TutorialCompleted = false;
        CoastalTrackUnlocked = false;
        MountainTrackUnlocked = false;
        TombsUnlocked = false;
        TombsCompleted = false;
        KickstarterRoomTeleporterIsActivated = false;
        KickstarterDashEffectIsActivated = new bool[PlayersManagementSystem.MAXPLAYERCOUNT];

        BossCurrency = 0;
        CommonLootBoxes = 0;
        UncommonLootBoxes = 0;
        RareLootBoxes = 0;
        EpicLootBoxes = 0;
        JournalPages = 0;

        BossesEncountered = new List<string>();
        EnemiesEncountered = new List<string>();

        EquippedArmorSet = new PlayerArmorSet[] { new PlayerArmorSet(), new PlayerArmorSet() };
        EquippedTrinket = new TrinketBonus[PlayersManagementSystem.MAXPLAYERCOUNT];
        PreviousStartingWeapon = new string[] { string.Empty, string.Empty };

        //Each item knows its own starting unlock state
        MASTER_WEAPONS_LIST.ForEach(val => val.ResetData());
        // The snapshot is taken only on the first call, before any ResetData, so it records the
        // pieces unlocked as the asset ships; later calls reuse it even after the player has
        // unlocked more.
        if (startingArmor == null)
            startingArmor = MASTER_ARMORPIECES_LIST.FindAll(val => val.IsUnlocked);
        // Every piece is reset first, then the snapshot's pieces are unlocked again, so the
        // starting set ends unlocked whatever ResetData does.
        MASTER_ARMORPIECES_LIST.ForEach(val => val.ResetData());
        startingArmor.ForEach(val => val.IsUnlocked = true);
        MASTER_ARMORDYE_LIST.ForEach(val => val.ResetData());
        MASTER_PASSIVE_BONUSES_LIST.ForEach(val => val.ResetData());
        MASTER_TRINKET_LIST.ForEach(val => val.ResetData());
    }

    #region Save File
    /// <summary>
    /// IncludeFields lets System.Text.Json read and write the public fields of SaveFile and
    /// ArmorPieceSave, which it would otherwise skip.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

    //What the save file holds: progress, unlocks by keycode, and the equipped items by keycode.
    private class SaveFile
    {
        public bool TutorialCompleted, CoastalTrackUnlocked, MountainTrackUnlocked, TombsUnlocked, TombsCompleted;
        public bool KickstarterRoomTeleporterIsActivated;
        public bool[] KickstarterDashEffectIsActivated;
        public int BossCurrency, CommonLootBoxes, UncommonLootBoxes, RareLootBoxes, EpicLootBoxes, JournalPages;
        public List<string> BossesEncountered, EnemiesEncountered;
        public string[] PreviousStartingWeapon;
        public List<string> UnlockedWeapons, UnlockedDyes, UnlockedPassives, UnlockedTrinkets;
        /// <summary>
        /// Every armour piece, locked or not, with its unlock state and colours.
        /// </summary>
        public List<ArmorPieceSave> ArmorPieces;
        //Per player: the armor keycode of each slot (Head, Chest, Arms, Legs, Shoulders, Cape), and the trinket keycode
        public string[][] EquippedArmor;
        public string[] EquippedTrinket;
    }

    /// <summary>
    /// Type is stored next to Keycode because FindArmorPiece matches on both.
    /// </summary>
    private class ArmorPieceSave
    {
        public string Keycode;
        public PlayerArmorType Type;
        public bool IsUnlocked;
        public int[][] Colors;
    }

    /// <summary>
    /// The unlock lists hold keycodes of unlocked items only, while ArmorPieces holds every piece
    /// with its own IsUnlocked.
    /// </summary>
    private SaveFile Capture()
    {
        SaveFile save = new SaveFile
        {
            TutorialCompleted = TutorialCompleted,
            CoastalTrackUnlocked = CoastalTrackUnlocked,
            MountainTrackUnlocked = MountainTrackUnlocked,
            TombsUnlocked = TombsUnlocked,
            TombsCompleted = TombsCompleted,
            KickstarterRoomTeleporterIsActivated = KickstarterRoomTeleporterIsActivated,
            KickstarterDashEffectIsActivated = (bool[])KickstarterDashEffectIsActivated.Clone(),
            BossCurrency = BossCurrency,
            CommonLootBoxes = CommonLootBoxes,
            UncommonLootBoxes = UncommonLootBoxes,
            RareLootBoxes = RareLootBoxes,
            EpicLootBoxes = EpicLootBoxes,
            JournalPages = JournalPages,
            BossesEncountered = new List<string>(BossesEncountered),
            EnemiesEncountered = new List<string>(EnemiesEncountered),
            PreviousStartingWeapon = (string[])PreviousStartingWeapon.Clone(),
            UnlockedWeapons = MASTER_WEAPONS_LIST.FindAll(val => val.IsUnlocked).ConvertAll(val => val.Keycode),
            UnlockedDyes = MASTER_ARMORDYE_LIST.FindAll(val => val.IsUnlocked).ConvertAll(val => val.Keycode),
            UnlockedPassives = MASTER_PASSIVE_BONUSES_LIST.FindAll(val => val.IsUnlocked).ConvertAll(val => val.Keycode),
            UnlockedTrinkets = MASTER_TRINKET_LIST.FindAll(val => val.IsUnlocked).ConvertAll(val => val.Keycode),
            ArmorPieces = MASTER_ARMORPIECES_LIST.ConvertAll(val => new ArmorPieceSave { Keycode = val.Keycode, Type = val.Type, IsUnlocked = val.IsUnlocked, Colors = SaveColors(val) }),
            EquippedArmor = new string[EquippedArmorSet.Length][],
            EquippedTrinket = new string[EquippedTrinket.Length]
        };

        for (int i = 0; i < EquippedArmorSet.Length; i++)
        {
            PlayerArmorSet set = EquippedArmorSet[i];
            // A null set still gets six null slots, so every player's entry has the same shape.
            save.EquippedArmor[i] = set == null ? new string[6] : new string[]
            {
                KeycodeOf(set.HeadPiece), KeycodeOf(set.ChestPiece), KeycodeOf(set.ArmsPiece),
                KeycodeOf(set.LegsPiece), KeycodeOf(set.ShouldersPiece), KeycodeOf(set.CapePiece)
            };
        }
        for (int i = 0; i < EquippedTrinket.Length; i++)
            save.EquippedTrinket[i] = EquippedTrinket[i] != null ? EquippedTrinket[i].Keycode : null;

        return save;
    }

    /// <summary>
    /// Overlays a parsed save on the starting state LoadData has just set. Scalars are copied
    /// straight, arrays are copied into the existing arrays through CopyInto, and lists and unlock
    /// sets are applied only when the file holds them.
    /// </summary>
    private void Apply(SaveFile save)
    {
        TutorialCompleted = save.TutorialCompleted;
        CoastalTrackUnlocked = save.CoastalTrackUnlocked;
        MountainTrackUnlocked = save.MountainTrackUnlocked;
        TombsUnlocked = save.TombsUnlocked;
        TombsCompleted = save.TombsCompleted;
        KickstarterRoomTeleporterIsActivated = save.KickstarterRoomTeleporterIsActivated;
        CopyInto(save.KickstarterDashEffectIsActivated, KickstarterDashEffectIsActivated);

        BossCurrency = save.BossCurrency;
        CommonLootBoxes = save.CommonLootBoxes;
        UncommonLootBoxes = save.UncommonLootBoxes;
        RareLootBoxes = save.RareLootBoxes;
        EpicLootBoxes = save.EpicLootBoxes;
        JournalPages = save.JournalPages;

        if (save.BossesEncountered != null)
            BossesEncountered = new List<string>(save.BossesEncountered);
        if (save.EnemiesEncountered != null)
            EnemiesEncountered = new List<string>(save.EnemiesEncountered);
        CopyInto(save.PreviousStartingWeapon, PreviousStartingWeapon);

        if (save.UnlockedWeapons != null)
            MASTER_WEAPONS_LIST.ForEach(val => val.IsUnlocked = save.UnlockedWeapons.Contains(val.Keycode));
        if (save.UnlockedDyes != null)
            MASTER_ARMORDYE_LIST.ForEach(val => val.IsUnlocked = save.UnlockedDyes.Contains(val.Keycode));
        if (save.UnlockedPassives != null)
            MASTER_PASSIVE_BONUSES_LIST.ForEach(val => val.IsUnlocked = save.UnlockedPassives.Contains(val.Keycode));
        if (save.UnlockedTrinkets != null)
            MASTER_TRINKET_LIST.ForEach(val => val.IsUnlocked = save.UnlockedTrinkets.Contains(val.Keycode));

        // Saved entries with no matching piece are skipped, and master pieces with no saved entry
        // keep their starting state.
        if (save.ArmorPieces != null)
        {
            foreach (ArmorPieceSave saved in save.ArmorPieces)
            {
                PlayerArmorPiece piece = FindArmorPiece(saved.Keycode, saved.Type);
                if (piece == null)
                    continue;
                piece.IsUnlocked = saved.IsUnlocked;
                LoadColors(piece, saved.Colors);
            }
        }

        for (int i = 0; save.EquippedArmor != null && i < save.EquippedArmor.Length && i < EquippedArmorSet.Length; i++)
        {
            string[] slots = save.EquippedArmor[i];
            // Must match the slot order Capture writes, or pieces would be looked up under the
            // wrong type and not found.
            PlayerArmorType[] types = { PlayerArmorType.Head, PlayerArmorType.Chest, PlayerArmorType.Arms, PlayerArmorType.Legs, PlayerArmorType.Shoulders, PlayerArmorType.Cape };
            PlayerArmorSet set = new PlayerArmorSet();
            // Slots whose keycode is null or unknown are left empty in the rebuilt set.
            for (int s = 0; slots != null && s < slots.Length && s < types.Length; s++)
            {
                PlayerArmorPiece piece = FindArmorPiece(slots[s], types[s]);
                if (piece != null)
                    set.AddPiece(piece);
            }
            // The rebuilt set replaces the starting one even when no slot resolved.
            EquippedArmorSet[i] = set;
        }
        for (int i = 0; save.EquippedTrinket != null && i < save.EquippedTrinket.Length && i < EquippedTrinket.Length; i++)
        {
            string keycode = save.EquippedTrinket[i];
            // A keycode that matches no trinket equips nothing.
            EquippedTrinket[i] = keycode == null ? null : MASTER_TRINKET_LIST.Find(val => val.Keycode == keycode);
        }
    }

    private PlayerArmorPiece FindArmorPiece(string keycode, PlayerArmorType type)
    {
        // Empty slots are saved as null keycodes; they resolve to no piece here.
        if (keycode == null)
            return null;
        return MASTER_ARMORPIECES_LIST.Find(val => val.Keycode == keycode && val.Type == type);
    }

    private static string KeycodeOf(PlayerArmorPiece piece)
    {
        return piece != null ? piece.Keycode : null;
    }

    //Colours are saved by their enum value
    private static int[][] SaveColors(PlayerArmorPiece piece)
    {
        if (piece.Colors == null)
            return null;
        int[][] colors = new int[piece.Colors.Length][];
        for (int h = 0; h < piece.Colors.Length; h++)
        {
            // The colour set is read as a plain Array so any enum element type works;
            // Convert.ToInt32 turns each enum value into its number.
            Array set = piece.Colors[h]._Colors;
            // A null colour set is saved as an empty array.
            colors[h] = new int[set == null ? 0 : set.Length];
            for (int c = 0; c < colors[h].Length; c++)
                colors[h][c] = Convert.ToInt32(set.GetValue(c));
        }
        return colors;
    }

    /// <summary>
    /// Writes the saved numbers back into each piece's existing colour arrays; saved sets or values
    /// beyond the arrays' lengths are ignored, and a shorter save leaves the remaining colours as
    /// they were.
    /// </summary>
    private static void LoadColors(PlayerArmorPiece piece, int[][] colors)
    {
        if (colors == null || piece.Colors == null)
            return;
        for (int h = 0; h < colors.Length && h < piece.Colors.Length; h++)
        {
            Array set = piece.Colors[h]._Colors;
            if (set == null || colors[h] == null)
                continue;
            // The element type is found at run time so Enum.ToObject can turn each int back into
            // that enum.
            Type colorType = set.GetType().GetElementType();
            for (int c = 0; c < colors[h].Length && c < set.Length; c++)
                set.SetValue(Enum.ToObject(colorType, colors[h][c]), c);
        }
    }

    /// <summary>
    /// Copies the overlap of the two arrays: a four-entry from into a two-entry to copies two; a
    /// null from leaves to unchanged.
    /// </summary>
    private static void CopyInto<T>(T[] from, T[] to)
    {
        for (int i = 0; from != null && i < from.Length && i < to.Length; i++)
            to[i] = from[i];
    }
    #endregion
}
