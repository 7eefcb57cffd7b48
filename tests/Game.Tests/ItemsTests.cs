/*
 * Tests for how equipping, loot boxes, hub stations, floor shrines, shops and wanderers change
 * player 0's manager and the shared game data. Each test sets a state, drives the scene through a
 * virtual pad, steps the engine, and then reads the result back. The helpers build that input:
 * Place, Shrine and AtStation put the player beside or inside an object, Push presses one action,
 * and TalkAndAccept runs a whole dialogue. The properties Manager and Data read the same static
 * singletons that the code under test writes. Each test therefore relies on the hub state that
 * HubTest gives it.
 */
using System.Linq;
using ArmorColors;
using Loot;
using PlayerData;
using PlayerItems;
using UnityEngine;
using Xunit;

/// <summary>Items, loot, shops and shrines as the hub and the floor hold them.</summary>
public class ItemsTests : HubTest
{
    /// <summary>
    /// Player 0's manager, read again from the singleton on every access rather than cached.
    /// </summary>
    PlayerManager Manager => PlayersManagementSystem.instance.GetPlayerManager(0);
    /// <summary>
    /// The static game data that equip, loot and shrine calls change and that the assertions read.
    /// </summary>
    GameData Data => PlayerItemManager.GameData;

    /// <summary>An object of the scene beside the player: its components, the references the scene would hold, a trigger the player stands in.</summary>
    T Place<T>(System.Action<T> setup = null) where T : Component
    {
        // The collider is resized to 3 units and centred on the player, so the player already
        // stands inside the trigger. The setup runs before SetActive(true), so the fields it sets
        // are in place when the component first activates. Two steps then let the enter events
        // fire before the caller checks anything.
        GameObject go = SceneWiring.Create(typeof(T).Name, typeof(BoxCollider), typeof(T));
        go.transform.position = Player.transform.position;
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        T c = go.GetComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        Engine.Step(2);
        return c;
    }

    /// <summary>
    /// Holds the action for one step and releases it. The two steps after the release let a handler
    /// that waits for the button to come up run before the next press.
    /// </summary>
    void Push(string action)
    {
        pad.SetActionState(action, true, 1f);
        Engine.Step(1);
        pad.SetActionState(action, false, 0f);
        Engine.Step(2);
    }

    // Interact, then Submit through the lines and the yes/no choice, as a pad would.
    void TalkAndAccept()
    {
        Push("Interact");
        // The loop presses Submit while a menu state is open or a dialogue is shown. It is capped
        // at 20 presses, so a dialogue that never closes ends the loop rather than hanging the
        // test.
        for (int i = 0; i < 20 && (UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.None || UI.UI_Manager.instance.DialogueUp); i++) Push("Submit");
    }

    static DialogueManager.ConversationLineData[] Lines(int n = 1) =>
        Enumerable.Range(0, n).Select(i => new DialogueManager.ConversationLineData { Name = "NPC", Dialogue = "Line " + i }).ToArray();

    [Fact]
    public void HubEquipsTheStartingWeaponTheBasicSetAndNoTrinket()
    {
        WeaponCreationManager.Weapon weapon = Data.CurWeapon[0];

        Assert.Equal("Straight Sword", weapon.Skin);
        // The equipped damage is the core damage plus the bonus damage, so the starting sword's
        // stats reach the manager without any scaling.
        Assert.Equal(weapon.Core.Damage + weapon.Bonus.Damage, Manager._WeaponStats.Damage);
        Assert.Equal("Basic", PlayerItemManager.EquippedArmorSet[0].LegsPiece.Keycode);
        Assert.True(Manager.hasBasicEffect);
        Assert.Equal("TRINKET_NONE", PlayerItemManager.EquippedTrinket[0].Bonus);
    }

    [Fact]
    public void AGeneratedWeaponTakesItsSkinsWeightProficiencyAndDps()
    {
        // The generator is set up first, as a floor does when it is built, and only then asked for
        // a weapon.
        WeaponCreationManager.instance.DungeonSetupData(); // as a floor does when it is built
        WeaponCreationManager.Weapon w = WeaponCreationManager.instance.CreateWeapon();

        // Only unlocked skins that are not a starting weapon drop: Falchion (light C, light, practical) or Hand Axe (medium D, heavy, brutal)
        if (w.Skin == "Falchion")
        {
            Assert.Equal((12f, 5f), (w.Core.Damage, w.Bonus.Crit));
            Assert.Equal(1.4f, w.Base.AttackSpeed, 3);
            // The expected value follows the per-hit average the test expects: damage times (1 -
            // crit/100) plus double damage times crit/100. For 12 damage and 5 crit that gives
            // 11.4 + 1.2 = 12.6, and 1.4 × 3.76 × 12.6 ≈ 66.33.
            Assert.Equal(1.4f * 3.76f * (12 * 0.95f + 24 * 0.05f), WeaponCreationManager.GetWeaponDPS(w, 0), 3);
        }
        else
        {
            Assert.Equal("Hand Axe", w.Skin);
            Assert.Equal((14f, 3f, 10f), (w.Core.Damage, w.Bonus.Damage, w.Bonus.Crit));
            Assert.Equal(0.8f, w.Base.AttackSpeed, 3);
            // Damage is 14 + 3 = 17 with 10 crit, so the per-hit average is 17 × 0.9 + 34 × 0.1 =
            // 18.7, and 0.8 × 2.5 × 18.7 = 37.4.
            Assert.Equal(0.8f * 2.5f * (17 * 0.9f + 34 * 0.1f), WeaponCreationManager.GetWeaponDPS(w, 0), 3);
        }
    }

    [Fact]
    public void TheSetBonusNeedsFiveBodyPiecesOfOneSet()
    {
        float plain = WeaponCreationManager.GetWeaponDPS(Data.CurWeapon[0], 0);
        foreach (PlayerArmorType t in new[] { PlayerArmorType.Head, PlayerArmorType.Chest, PlayerArmorType.Arms, PlayerArmorType.Legs, PlayerArmorType.Shoulders })
            PlayerItemManager.EquipArmorPiece("Buccaneer", t, 0);

        Assert.True(Manager.hasBuccaneerEffect);
        Assert.False(Manager.hasBasicEffect);
        // The full set multiplies DPS by 1.15 over the plain value measured before any piece was
        // equipped.
        Assert.Equal(plain * 1.15f, WeaponCreationManager.GetWeaponDPS(Data.CurWeapon[0], 0), 3);

        // Swapping one piece leaves four Buccaneer pieces and one Basic piece. Neither set then
        // has all five, so both effects are off.
        PlayerItemManager.EquipArmorPiece("Basic", PlayerArmorType.Head, 0);
        Assert.False(Manager.hasBuccaneerEffect);
        Assert.False(Manager.hasBasicEffect);
    }

    [Fact]
    public void EquippingADyeATrinketAndAWeaponAppliesAndRemovesTheirEffects()
    {
        // Three dye colours are given to the chest piece's first colour slot in order, and the
        // next assertion reads them back in that order.
        PlayerItemManager.EquipArmorPiece("Basic", PlayerArmorType.Chest, ColorsToSet.Red, ColorsToSet.Blue, ColorsToSet.Gold, 0);
        Assert.Equal(new[] { ColorsToSet.Red, ColorsToSet.Blue, ColorsToSet.Gold }, PlayerItemManager.EquippedArmorSet[0].ChestPiece.Colors[0]._Colors);
        Assert.Equal(new Color(0xB2 / 255f, 0x22 / 255f, 0x22 / 255f), PlayerItemManager.GetDyeFromEnum(ColorsToSet.Red).Color);

        PlayerItemManager.EquipTrinket("Bubble Shield", 0);
        Assert.True(Manager.hasShieldPassive);
        // Equipping "No Trinket" replaces the shield trinket, and that replacement is what clears
        // its passive.
        PlayerItemManager.EquipTrinket("No Trinket", 0);
        Assert.False(Manager.hasShieldPassive);

        WeaponCreationManager.Weapon burning = WeaponCreationManager.instance.GetStartingWeapon("Worn Cleaver", WeaponCreationManager.WeaponType.Medium);
        burning.Passives.Add(Data.MASTER_PASSIVE_BONUSES_LIST.Find(p => p.Passive == "BURN"));
        // The BURN passive is added to the weapon before it is equipped, so equipping applies it.
        PlayerItemManager.EquipWeapon(burning, 0);
        Assert.True(Manager.hasBurnPassive);
        Assert.Equal(14f, Manager._WeaponStats.Damage);

        // Equipping another weapon removes the old weapon's passive and sets the damage back to
        // the sword's 10.
        PlayerItemManager.EquipWeapon(WeaponCreationManager.instance.GetStartingWeapon("Straight Sword", WeaponCreationManager.WeaponType.Light), 0);
        Assert.False(Manager.hasBurnPassive);
        Assert.Equal(10f, Manager._WeaponStats.Damage);
    }

    [Fact]
    public void AStatBonusToAttackSpeedKnockbackOrDashCooldownIsAppliedAndTakenBackOff()
    {
        float attackSpeed = Manager.AttackSpeed, knockback = Manager.Knockback, dash = Manager.DashCooldown;
        // The attack-speed bonus comes from the master list, and the next assertion expects it to
        // add 0.1. The knockback and dash bonuses are built here with amounts of 1 and 0.25.
        StatBonus[] bonuses = { Data.MASTER_STAT_BONUSES_LIST.Find(b => b.Type == PlayerManager.BaseStatType.AttackSpeed),
            new StatBonus { Type = PlayerManager.BaseStatType.Knockback, Amount = 1f }, new StatBonus { Type = PlayerManager.BaseStatType.DashCooldown, Amount = 0.25f } };
        foreach (StatBonus bonus in bonuses) Manager.AddStatBonus(bonus);

        Assert.Equal(attackSpeed + 0.1f, Manager.AttackSpeed, 3);
        // Knockback is read from the sword's hit detector and dash from the player, which checks
        // that the bonus reaches the components that use it. The dash bonus lowers the cooldown.
        Assert.Equal(knockback + 1f, Player.swordHitDetector.knockbackForce, 3);
        Assert.Equal(dash - 0.25f, Player.dashCooldown, 3);
        // Passing false removes each bonus, and every stat must come back to its value from
        // before.
        foreach (StatBonus bonus in bonuses) Manager.AddStatBonus(bonus, false);
        Assert.Equal(attackSpeed, Manager.AttackSpeed, 3);
        Assert.Equal(knockback, Manager.Knockback, 3);
        Assert.Equal(dash, Manager.DashCooldown, 3);
    }

    [Fact]
    public void LootBoxesUnlockTheirKindOfItem()
    {
        // Each tier of box unlocks one kind: common gives a dye, uncommon a rune, rare an armour
        // piece, and epic exactly one weapon.
        Assert.Equal(LootBoxLoot.LootType.Dye, LootManager.GetLootBoxLoot(LootBoxTypes.Common)[0].Type);
        Assert.Equal(LootBoxLoot.LootType.Rune, LootManager.GetLootBoxLoot(LootBoxTypes.Uncommon)[0].Type);
        Assert.Equal(LootBoxLoot.LootType.Armor, LootManager.GetLootBoxLoot(LootBoxTypes.Rare)[0].Type);
        LootBoxLoot weapon = LootManager.GetLootBoxLoot(LootBoxTypes.Epic).Single();

        // The epic box picks among the classes still locked: Spatha (C) and War Hammer (D)
        PlayerItem unlocked = Data.MASTER_WEAPONS_LIST.Find(i => i.Keycode == weapon.Keycode);
        Assert.Contains(weapon.Keycode, new[] { "Spatha", "War Hammer" });
        Assert.Equal(weapon.Class, unlocked.Class);
        // The weapon the box names is the one now unlocked in the master list, and of the same
        // class.
        Assert.True(unlocked.IsUnlocked);
        Assert.True(Data.MASTER_ARMORDYE_LIST.Exists(d => d.IsUnlocked));
        Assert.True(Data.MASTER_PASSIVE_BONUSES_LIST.Exists(d => d.IsUnlocked));
    }

    // Walks up to a station of the hub and goes in, through its tutorial the first time, as a pad would.
    T AtStation<T>() where T : Component
    {
        // Walks to the first station of that type in the scene. The first Interact and Submit,
        // with 60 steps after each, go through the station's first-time tutorial before it is
        // used.
        T station = Object.FindObjectOfType<T>();
        Program.WalkTo(pad, station.transform.position);
        Push("Interact");
        Engine.Step(60);
        Push("Submit");
        Engine.Step(60);
        return station;
    }

    [Fact]
    public void TheLootBoxStationOpensBoxesOneAfterAnotherAndRefusesAKindNoneAreHeldOf()
    {
        // Two common boxes are held and none of the other kinds, so the epic box is the one that
        // must be refused.
        Data.CommonLootBoxes = 2;
        int dyes = Data.MASTER_ARMORDYE_LIST.Count(d => d.IsUnlocked);
        Selector.LootboxSelect station = AtStation<Selector.LootboxSelect>();
        // objects[3] is the epic box in the station's list.
        Animator epic = station.objects[3].GetComponent<Animator>();
        Push("Submit");   // the epic box, none held, stands still and stays shut
        // Refusing means the animator is frozen at speed 0, its Open flag stays false, and the
        // button reads "Unavailable".
        Assert.Equal((0f, false, "Unavailable"), (epic.speed, epic.GetBool("Open"), station.ButtonText.text));

        Push("Horizontal");   // along to the common box
        // Each box goes through open, a wait for its animation, "Continue" and close before the
        // next one. Both held boxes are spent this way, and each unlocks a dye.
        for (int box = 0; box < 2; box++)
        {
            Push("Submit");   // open
            Engine.Step(200);
            Assert.Equal("Continue", station.ButtonText.text);
            Push("Submit");   // continue: the box closes
            Engine.Step(100);
        }

        Assert.Equal(0, Data.CommonLootBoxes);
        // The check is at least 2 more dyes, not exactly 2.
        Assert.True(Data.MASTER_ARMORDYE_LIST.Count(d => d.IsUnlocked) >= dyes + 2);
        Push("Cancel");
        Assert.Equal(UI.UI_Manager.UIState.None, UI.UI_Manager.instance.currentState);
    }

    static PlayerArmorPiece Worn(PlayerArmorType type)
    {
        PlayerArmorSet set = PlayerItemManager.EquippedArmorSet[0];
        // Returns the worn piece of the given type from the six slots of player 0's set. First
        // throws if no slot has that type.
        return new[] { set.HeadPiece, set.ChestPiece, set.ArmsPiece, set.LegsPiece, set.ShouldersPiece, set.CapePiece }.First(p => p.Type == type);
    }

    [Fact]
    public void TheArmourStationEquipsAPieceUnlockedFromABoxOnThePlayerAndRefusesALockedOne()
    {
        // The rare box's keycode is the set name and the piece type joined by a space. Opening the
        // box is also what unlocks that piece.
        string[] unlocked = LootManager.GetLootBoxLoot(LootBoxTypes.Rare)[0].Keycode.Split(' ');   // e.g. "Celtic Arms"
        PlayerArmorType type = System.Enum.Parse<PlayerArmorType>(unlocked[1]);
        PlayerArmorPiece piece = Data.MASTER_ARMORPIECES_LIST.Find(p => p.Keycode == unlocked[0] && p.Type == type);
        PlayerArmorPiece locked = Data.MASTER_ARMORPIECES_LIST.Find(p => p.Type == type && !p.IsUnlocked);
        NewArmorSelect station = AtStation<NewArmorSelect>();
        // The category button whose name is the piece type is selected, so that the grid of that
        // category is the one in use.
        int category = System.Array.FindIndex(station.CategoryButtons, b => b.name == unlocked[1]);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(station.CategoryButtons[category]);   // the stick on its category
        Engine.Step(2);

        PlayerArmorPiece worn = Worn(type);
        station.ChangeArmorPiece(station.CategoryGrids[category].Find(locked.Keycode).gameObject);   // its button clicked
        // Clicking a locked piece leaves the very same worn object in place.
        Assert.Same(worn, Worn(type));

        station.ChangeArmorPiece(station.CategoryGrids[category].Find(piece.Keycode).gameObject);
        Assert.Same(piece, Worn(type));
        // The new piece's models are spawned under the player's transform.
        Assert.Contains(piece.InGameObjects[0], m => m.transform.IsChildOf(Player.transform));
    }

    [Fact]
    public void TheDyeStationDyesTheArmourWithAnUnlockedDyeAndRefusesALockedOne()
    {
        PlayerArmorPiece chest = Worn(PlayerArmorType.Chest);
        ColorsToSet primary = chest.Colors[0]._Colors[0];
        // Only dyes other than the chest's current primary colour are taken, so that a change can
        // be seen. The test uses others[1] as the locked dye.
        ArmorDye[] others = Data.MASTER_ARMORDYE_LIST.Where(d => d.Color.Name != primary).ToArray();
        ArmorDye dye = others[0], locked = others[1];
        dye.IsUnlocked = true;   // as a dye chest opened before leaves it
        // The station starts on the whole set and its first colour, so a click dyes every body
        // piece.
        NewDyeSelect station = AtStation<NewDyeSelect>();   // the whole set, its first colour

        station.ChangeColor(station.dyeGrid.transform.Find(locked.Color.Name.ToString()).gameObject);   // its button clicked
        Assert.Equal(primary, chest.Colors[0]._Colors[0]);

        station.ChangeColor(station.dyeGrid.transform.Find(dye.Color.Name.ToString()).gameObject);
        Assert.All(new[] { PlayerArmorType.Head, PlayerArmorType.Chest, PlayerArmorType.Arms, PlayerArmorType.Legs, PlayerArmorType.Shoulders },
            t => Assert.Equal(dye.Color.Name, Worn(t).Colors[0]._Colors[0]));
        // The new colour reaches the chest model's material through its _PrimaryColor property.
        Assert.Equal(dye.Color.Color, chest.InGameObjects[0].Single().GetComponent<Renderer>().material.GetColor("_PrimaryColor"));
    }

    [Fact]
    public void TheKickstarterRoomStaysShutWithoutTheFlagAndUnlocksTheBackerPieces()
    {
        // With the store-version flag set and the DLC not owned, the door keeps its model hidden.
        KickstarterRoomTeleporter door = Place<KickstarterRoomTeleporter>(d => d.isSteamVersion = true);
        Assert.False(door.isDlcOwned);
        Assert.False(door.teleporterModel.activeSelf);

        Data.KickstarterRoomTeleporterIsActivated = true;
        // Once the data flag is set, a newly placed door shows its model.
        Assert.True(Place<KickstarterRoomTeleporter>().teleporterModel.activeSelf);

        Place<KickstarterArmorUnlocker>(u => u.Data = Data);
        // Placing the unlocker unlocks four pieces of the master list starting at index 66, and
        // the next assertion names them.
        Assert.All(Data.MASTER_ARMORPIECES_LIST.GetRange(66, 4), p => Assert.True(p.IsUnlocked));
        Assert.Equal(new[] { "Defender", "Defender", "Backer", "Empty_Cape" }, Data.MASTER_ARMORPIECES_LIST.GetRange(66, 4).Select(p => p.Keycode));
    }

    Shrines.ShrineBase Shrine(Shrines.ShrineType type)
    {
        // The player is moved to the origin and the statue is spawned there, so the player stands
        // at the shrine.
        Player.transform.position = Vector3.zero;
        // the statue ShrineObj puts on the floor
        GameObject statue = Object.Instantiate(Resources.Load<GameObject>("Shrines/DungeonShrine" + type + "Statue"), Player.transform.position, Quaternion.identity);
        Engine.Step(2);
        return statue.GetComponent<Shrines.ShrineBase>();
    }

    [Fact]
    public void PrayingAtEachRuneShrineGrantsARune()
    {
        // Every shrine type here must end with 0 uses and the menus closed once its dialogue is
        // accepted.
        foreach (Shrines.ShrineType type in new[] { Shrines.ShrineType.Regular, Shrines.ShrineType.Chance, Shrines.ShrineType.Trade, Shrines.ShrineType.Gambler })
        {
            Shrines.ShrineBase shrine = Shrine(type);
            int effects = Shrines.ShrineManager.ShrineEffects[0].Count;

            TalkAndAccept();

            Assert.Equal(0, shrine.Uses);
            Assert.Equal(UI.UI_Manager.UIState.None, UI.UI_Manager.instance.currentState);
            // the gambler's dice may give health, shields or a chest instead of a rune
            if (type != Shrines.ShrineType.Gambler)
                Assert.True(Shrines.ShrineManager.ShrineEffects[0].Count > effects, type.ToString());
            // Each shrine is destroyed before the next type is placed at the same spot.
            Object.DestroyImmediate(shrine.gameObject);
        }
    }

    [Fact]
    public void TheSacrificeShrinesCostMoreEachTimeAndRefuseWhatWouldKill()
    {
        Shrines.ShrineBase shrine = Shrine(Shrines.ShrineType.SacrificeH);
        var paid = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 3; i++)
        {
            int health = Manager.Health, runes = Shrines.ShrineManager.ShrineEffects[0].Count;
            TalkAndAccept();
            bool healthRune = Shrines.ShrineManager.ShrineEffects[0].Count > runes && Shrines.ShrineManager.ShrineEffects[0].Last().r.Type == PlayerManager.BaseStatType.HealthMax;
            // A health-max rune gained from the sacrifice adds 1 to the player's health, and the
            // count adds it back so that only the cost remains.
            paid.Add(health - Manager.Health + (healthRune ? 1 : 0));
        }

        Assert.Equal(1, paid[0]);
        Assert.Equal(2, paid[1]);
        Assert.Equal(0, paid[2]); // the third costs 3: the player left with no more than that is refused
        // After two paid uses, one use is left, because the third was refused.
        Assert.Equal(1, shrine.Uses);

        // the armour shrine takes shields the same way: 1, 2, then 3
        Object.DestroyImmediate(shrine.gameObject);
        while (Manager.Shield < 6) Manager.ShieldPickup();
        shrine = Shrine(Shrines.ShrineType.SacrificeA);
        paid.Clear();
        for (int i = 0; i < 3; i++)
        {
            int shields = Manager.Shield;
            TalkAndAccept();
            paid.Add(shields - Manager.Shield);
        }
        Assert.Equal(new[] { 1, 2, 3 }, paid);
        Assert.Equal(0, shrine.Uses);
    }

    [Fact]
    public void TheBossCoreShopTakesTheBossCurrencyForALootBoxAndRefusesWithout()
    {
        DungeonNPC.BossCoreShop shop = Object.FindObjectOfType<DungeonNPC.BossCoreShop>();
        Program.WalkTo(pad, shop.transform.position);
        TalkAndAccept();
        // With no boss currency the shop refuses, and no box is added.
        Assert.Equal(0, Data.CommonLootBoxes);

        Data.BossCurrency = 2;  // the cores of the bosses beaten before (the boss tests collect them)
        // The box costs 2, the whole balance, and one common box is added for it.
        TalkAndAccept();
        Assert.Equal(0, Data.BossCurrency);
        Assert.Equal(1, Data.CommonLootBoxes);
    }

    [Fact]
    public void EachOfTheWanderersOffersAsksItsQuestion()
    {
        var asked = new System.Collections.Generic.Dictionary<System.Type, string>();
        // Each room spawns with one wanderer enabled out of three. The loop builds up to 30 rooms
        // until all three types have been seen.
        for (int i = 0; i < 30 && asked.Count < 3; i++)
        {
            // the shop room as a floor holds it: its wanderer takes one of its three offers
            GameObject room = Object.Instantiate(Resources.Load<GameObject>("Environment/ShopRoom"), new Vector3(0, 0, -30), Quaternion.identity);
            Engine.Step(2);
            // Single fails if any number of enabled wanderers other than one is present.
            DungeonNPC.DungeonNPCBase offer = room.GetComponentsInChildren<DungeonNPC.DungeonNPCBase>().Single(n => n.enabled);
            if (!asked.ContainsKey(offer.GetType()))
            {
                Program.WalkTo(pad, offer.transform.position);
                Push("Interact");
                Push("Submit");   // the question shown whole
                // The text is taken after one Submit, with the question fully shown, and Cancel
                // then declines.
                asked[offer.GetType()] = UI.UI_Manager.instance._DialogueManager.DialogueText.text;
                Push("Cancel");   // no
            }
            Object.DestroyImmediate(room);
        }

        Assert.Contains("shields?", asked[typeof(DungeonNPC.SacrificeArmorNPC)]);
        Assert.Contains("health?", asked[typeof(DungeonNPC.SacrificeHealthNPC)]);
        Assert.Contains("cores", asked[typeof(DungeonNPC.SpendCoresNPC)]);
    }

    [Fact]
    public void ATrinketStandSwapsItsTrinketIntoThePlayersHands()
    {
        TrinketSwapObj stand = Object.Instantiate(Resources.Load<GameObject>("Items/TrinketSwap"), Player.transform.position, Quaternion.identity).GetComponent<TrinketSwapObj>();
        TrinketBonus offered = stand.Trinket;
        Engine.Step(60);
        Push("Interact");
        Push("Submit");
        Assert.Same(offered, PlayerItemManager.EquippedTrinket[0]);
        // The stand takes the trinket the player had, the empty one from the hub, in exchange.
        Assert.Equal("TRINKET_NONE", stand.Trinket.Bonus);
    }

    [Fact]
    public void AJournalPageIsCollectedForABuffOrACurse()
    {
        JournalPageObject page = Place<JournalPageObject>(j =>
        {
            j.conversation = Lines(); j.responseConvo = Lines(3); j.returnConvo = Lines(); j.Prompts = Lines(4).Select(l => { l.Dialogue = "Prompt " + l.Dialogue; return l; }).ToArray();
            j.Altars = Enumerable.Range(0, 4).Select(i =>
            {
                // Each altar has a particle system and a child "Page" with a skinned mesh
                // renderer, which the page object hides or shows.
                var altar = new GameObject("Altar" + i, typeof(ParticleSystem));
                new GameObject("Page", typeof(SkinnedMeshRenderer)).transform.SetParent(altar.transform);
                altar.transform.SetParent(j.transform);
                return altar;
            }).ToArray();
        });
        Assert.True(page.Altars[0].activeSelf); // no pages yet: the first altar
        Assert.Equal("Prompt Line 0", page.conversation[0].Dialogue);

        int runes = Shrines.ShrineManager.ShrineEffects[0].Count;
        TalkAndAccept();

        Assert.Equal(1, Data.JournalPages);
        Assert.Equal(0, page.Uses);
        Assert.False(page.Page.activeSelf);
        // After one accepted page the count is 1, the page has no uses left, its model is hidden,
        // and one rune is added.
        Assert.Equal(runes + 1, Shrines.ShrineManager.ShrineEffects[0].Count); // with no pages read yet, the roll all but always blesses
    }

    [Fact]
    public void TheBossBestiaryShowsOnlyTheBossesMetWithTheirZone()
    {
        // Only WormBoss is recorded as met, so the book must leave out SpawnerBoss.
        Data.BossesEncountered.Add("WormBoss");
        // Each boss is parented under an object named after its zone, and the book shows the zone
        // for the boss's parent.
        var forest = new GameObject(DungeonSectionType.Forest);
        var coast = new GameObject(DungeonSectionType.Coast);
        var worm = new GameObject("WormBoss"); worm.transform.SetParent(coast.transform);
        var spawner = new GameObject("SpawnerBoss"); spawner.transform.SetParent(forest.transform);
        var book = Place<Selector.BossBeastiary>(b =>
        {
            b.BossPrefabs = new[] { spawner, worm };
            b.DescriptionTexts = new[] { "It spawns.", "It burrows." };
        });
        // The book deactivates the boss it has not met as soon as it is placed.
        Assert.False(spawner.activeSelf);

        Push("Interact");

        Assert.Equal(new[] { worm }, book.objects);
        Assert.Equal("WormBoss", book.BossName.text);
        // The parent's name for the coast section is shown as "Forgotten Coast", and the
        // description is taken from the same index as the boss prefab.
        Assert.Equal("Forgotten Coast", book.BossZone.text);
        Assert.Equal("It burrows.", book.Description.text);
    }
}
