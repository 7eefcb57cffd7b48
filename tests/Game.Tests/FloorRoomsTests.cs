/*
 * Each test enters a floor at a fixed seed (5, or 45 for the challenge shrine) through the
 * FloorTest helpers, walks into one special room by type, and then acts as a pad would through
 * Push, TalkAt and Program.WalkTo. Before acting, the tests often set health, shield, coins or box
 * counts directly, so that the result can be checked as a difference from the values noted
 * beforehand. InRoom finds the room's object by testing its position against the room's grid cell.
 */
using System.Linq;
using DungeonData;
using Loot;
using PlayerData;
using UnityEngine;
using Xunit;

/// <summary>The special rooms of a floor reached as the hub's portal leads: what they hold, used with the stick, Interact and Submit.</summary>
public class FloorRoomsTests : FloorTest
{
    /// <summary>
    /// The room layout and what the rooms hold come from the seed, so the assertions below depend
    /// on this value. The challenge-shrine test passes 45 instead.
    /// </summary>
    const int Seed = 5;   // a floor whose corridors lead to its shop, shrine and treasure rooms
    /// <summary>
    /// Read fresh on each access, so it always gives player 0's current manager.
    /// </summary>
    PlayerManager Manager => PlayersManagementSystem.instance.GetPlayerManager(0);
    GameData Data => PlayerItems.PlayerItemManager.GameData;

    /// <summary>
    /// Holds the action at full value for one frame, then releases it and steps two more frames, so
    /// the next Push starts from a released state.
    /// </summary>
    void Push(string action)
    {
        pad.SetActionState(action, true, 1f);
        Engine.Step(1);
        pad.SetActionState(action, false, 0f);
        Engine.Step(2);
    }

    // Walks up to an object of the room, then Interact and Submit through the lines and the yes/no choice, as a pad would.
    void TalkAt(Component at)
    {
        Program.WalkTo(pad, at.transform.position);
        Push("Interact");
        // Keeps pressing Submit while a UI state other than None or a dialogue is showing, up to
        // 20 times. A longer conversation would stay open, and if nothing opens, Submit is never
        // pressed.
        for (int i = 0; i < 20 && (UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.None || UI.UI_Manager.instance.DialogueUp); i++) Push("Submit");
    }

    T InRoom<T>(RoomTypes type) where T : Component
    {
        Room room = RoomOf(type);
        // Positions are divided by 5 to get grid-cell units before the bounds test. An object at
        // x=52, z=31 is tested as (10.4, 6.2). First throws if no such object lies in the cell.
        return Object.FindObjectsOfType<T>().First(c => room._Cell.Bounds.Contains_Float(c.transform.position.x / 5f, c.transform.position.z / 5f));
    }

    [Fact]
    public void TheShopRoomSellsHealthShieldTonicAndTheMapForCoresAndRefusesWithTooFew()
    {
        EnterFloor(Seed);
        WalkInto(RoomOf(RoomTypes.Shop));
        // Lowers health so the health stall has something to restore.
        Manager.LoseHealth_Shrine(2);
        int health = Manager.Health, shield = Manager.Shield, runes = Shrines.ShrineManager.ShrineEffects[0].Count;

        TalkAt(InRoom<HealthShop>(RoomTypes.Shop));
        // This first talk comes before any coins are added, so unchanged health shows the stall
        // refused the sale.
        Assert.Equal(health, Manager.Health);

        ShopBase[] stalls = { InRoom<HealthShop>(RoomTypes.Shop), InRoom<ShieldShop>(RoomTypes.Shop), InRoom<TonicShop>(RoomTypes.Shop), InRoom<MapShop>(RoomTypes.Shop) };
        // Tops coins up to exactly the four costs together. With costs 5, 5, 8 and 10 and 3 coins
        // held, 25 are added. Ending at 0 then shows each stall charged its cost once.
        Manager.CurrencyPickup(stalls.Sum(s => s.Cost) - Manager.Currency);
        foreach (ShopBase stall in stalls) TalkAt(stall);

        Assert.Equal(0, Manager.Currency);
        Assert.True(Manager.Health > health && Manager.Shield > shield);
        // The tonic shows up as one more entry in ShrineEffects[0].
        Assert.Equal(runes + 1, Shrines.ShrineManager.ShrineEffects[0].Count);
        Assert.All(Floor._Rooms, r => Assert.True(r._MapWall.activeSelf));
        SpriteRenderer[] overlays = Object.FindObjectsOfType<SpriteRenderer>();
        // The map purchase is checked two ways: every room's map wall is active, and a sprite lies
        // within 0.1 on the ground of the center of each room that is neither Enemy nor Starting.
        Assert.All(Floor._Rooms.Where(r => r._Type != RoomTypes.Enemy && r._Type != RoomTypes.Starting),
            r => Assert.Contains(overlays, o => new Vector2(o.transform.position.x - r.Center.x, o.transform.position.z - r.Center.z).magnitude < 0.1f));
    }

    [Fact]
    public void TheShrineRoomHoldsAShrineToPrayAt()
    {
        EnterFloor(Seed);
        WalkInto(RoomOf(RoomTypes.Shrine));
        Shrines.ShrineBase shrine = InRoom<Shrines.ShrineBase>(RoomTypes.Shrine);
        int uses = shrine.Uses;

        // Coins and a shield of at least 6 are given before praying. The assertion only checks
        // that one use was spent.
        Manager.CurrencyPickup(20);
        while (Manager.Shield < 6) Manager.ShieldPickup();
        TalkAt(shrine);

        Assert.Equal(uses - 1, shrine.Uses);
    }

    [Fact]
    public void TheTreasureRoomsChestOpensToPickupsAndALootBoxThatRestOnTheFloorAndAreCollected()
    {
        EnterFloor(Seed);
        WalkInto(RoomOf(RoomTypes.Treasure));
        Manager.LoseHealth_Shrine(2);
        int life = Manager.Health + Manager.Shield;
        // Every dye, rune and armour piece left is already owed by a box held: only the two locked weapons remain
        Data.CommonLootBoxes = 5; Data.UncommonLootBoxes = 5; Data.RareLootBoxes = 70;
        ItemBox chest = InRoom<ItemBox>(RoomTypes.Treasure);

        // Interacts from 1.5 units in front of the chest, then backs 6 units away. This lets the
        // drops land first, since walking onto them collects them, as the later walks show.
        Program.WalkTo(pad, chest.transform.position + new Vector3(0, 0, -1.5f));
        Push("Interact");
        Program.WalkTo(pad, chest.transform.position + new Vector3(0, 0, -6f));
        Engine.Step(100);

        Assert.True(chest.opened);
        PickupObj[] pickups = Object.FindObjectsOfType<PickupObj>();
        LootPickupObj box = Object.FindObjectsOfType<LootPickupObj>().Single();
        Assert.NotEmpty(pickups);
        // Each pickup must be at rest at height 0.3 and the box at 0.4.
        Assert.All(pickups, p => Assert.Equal((Vector3.zero, 0.3f), (p.GetComponent<Rigidbody>().velocity, p.transform.position.y)));
        Assert.Equal((Vector3.zero, 0.4f), (box.GetComponent<Rigidbody>().velocity, box.transform.position.y));   // the box dropped lands too
        Vector3 landed = box.transform.position;
        foreach (PickupObj pickup in pickups) Program.WalkTo(pad, pickup.transform.position);
        Program.WalkTo(pad, landed);
        Assert.True(Manager.Health + Manager.Shield > life);
        // The one box granted is Epic, and it is counted both in EpicLootBoxes and in end-game
        // group index 3.
        Assert.Equal(1, Data.EpicLootBoxes);
        Assert.Equal(1, Data.LootBoxEndGameGroups[3].Amount);
        Assert.Contains("Epic", box.name);
        Assert.Contains(Object.FindObjectsOfType<NotificationUIMessage>(), m => m.title.text == "Weapon Chest +1");

        // with the weapons owed too, a chest gives no box
        Data.EpicLootBoxes = 2;
        // Spawns treasure directly, with no chest interaction. Unchanged counts show that no box
        // was added.
        LootManager.SpawnPickupTreasure(chest.transform, false, PlayerDataManager._CurrentDifficulty);
        Assert.Equal((5, 5, 70, 2), (Data.CommonLootBoxes, Data.UncommonLootBoxes, Data.RareLootBoxes, Data.EpicLootBoxes));
    }

    [Fact]
    public void TheWeaponInTheTreasureChestSwapsIntoThePlayersHands()
    {
        EnterFloor(Seed);
        WalkInto(RoomOf(RoomTypes.Treasure));
        ItemBox chest = InRoom<ItemBox>(RoomTypes.Treasure);
        Program.WalkTo(pad, chest.transform.position + new Vector3(0, 0, -1.5f));
        Push("Interact");
        // Gives the chest 30 frames to open before the player reaches for the weapon.
        Engine.Step(30);

        Push("Interact");   // reach for the weapon
        Push("Submit");   // take it
        WeaponCreationManager.Weapon taken = Data.CurWeapon[0];
        Assert.Contains(taken.Skin, new[] { "Falchion", "Hand Axe" });
        Assert.Equal(taken.Core.Damage + taken.Bonus.Damage, Manager._WeaponStats.Damage);
        // After the swap, the chest offers the weapon the player was holding.
        Assert.Equal("Straight Sword", chest.Weapon.GetComponent<WeaponSwapObj>().Weapon.Skin);
    }

    [Fact]
    public void TheTreasureRoomsJarsBreakToTheSword()
    {
        EnterFloor(Seed);
        WalkInto(RoomOf(RoomTypes.Treasure));
        JarHealth jar = InRoom<JarHealth>(RoomTypes.Treasure);
        // Captured before the hit, because the jar object is deactivated when it breaks.
        GameObject shards = jar.breakTargert;
        Manager.LoseHealth_Shrine(2);
        int life = Manager.Health + Manager.Shield;

        Program.WalkTo(pad, jar.transform.position + new Vector3(0, 0, -3f));
        Program.WalkTo(pad, jar.transform.position + new Vector3(0, 0, -1f));   // up to it, facing it
        Push("Melee");
        Engine.Step(30);

        Assert.False(jar.gameObject.activeSelf);
        Assert.True(shards.activeSelf);
        Program.WalkTo(pad, jar.transform.position + new Vector3(0, 0, -6f));   // out of the way while what fell out lands
        Engine.Step(100);
        // Three passes, each querying the pickups anew.
        for (int i = 0; i < 3; i++)
            foreach (PickupObj pickup in Object.FindObjectsOfType<PickupObj>()) Program.WalkTo(pad, pickup.transform.position);
        Engine.Step(100);   // what was picked up flies to the player's bar first
        Assert.True(Manager.Health + Manager.Shield > life);
    }

    [Fact]
    public void TheShopRoomsWandererTakesOneOfItsThreeOffersAndPaysOut()
    {
        EnterFloor(Seed);
        WalkInto(RoomOf(RoomTypes.Shop));
        DungeonNPC.DungeonNPCBase[] npcs = InRoom<DungeonNPCmanager>(RoomTypes.Shop).GetComponents<DungeonNPC.DungeonNPCBase>();
        Manager.CurrencyPickup(20);
        Manager.ShieldPickup();
        int currency = Manager.Currency, health = Manager.Health, shield = Manager.Shield;
        // Exactly one of the NPC components is enabled, and the branch below chooses the expected
        // outcome by which index that is.
        Assert.Single(npcs, n => n.enabled);

        TalkAt(npcs[0]);

        // Index 0 costs one shield. Index 1 either hurts, adds a rune or pays out. Any other index
        // costs at least 6 coins.
        if (npcs[0].enabled) Assert.Equal(shield - 1, Manager.Shield);
        else if (npcs[1].enabled) Assert.True(Manager.Health < health || Shrines.ShrineManager.ShrineEffects[0].Count > 0 || Manager.Currency > currency);
        else Assert.True(Manager.Currency <= currency - 6);
        // After one talk, the enabled wanderer has no uses left.
        Assert.Equal(0, npcs.Single(n => n.enabled).Uses);
    }

    [Fact]
    public void TheChallengeShrineRunsThreeWavesThenGivesAChestIfUnhurt()
    {
        EnterFloor(45);   // its shrine room holds the challenge shrine
        WalkInto(RoomOf(RoomTypes.Shrine));
        // Cleared first so that damage taken earlier in the run does not bar the reward chest.
        PlayerManager.ChallengeDamagetaken = false;
        var shrine = InRoom<Shrines.ChallengeShrine>(RoomTypes.Shrine);
        int runes = Shrines.ShrineManager.ShrineEffects[0].Count;

        TalkAt(shrine);

        // Starting the challenge adds two entries to ShrineEffects[0].
        Assert.Equal(runes + 2, Shrines.ShrineManager.ShrineEffects[0].Count);
        Assert.True(shrine.isActive);
        Assert.True(PlayerManager.ChallengeShrineActivated);
        int waves = 0;
        // Runs for up to 600 frames. Every frame that finds live enemies counts one wave and
        // deactivates them all at once, so each wave is counted on only one frame.
        for (int frame = 0; frame < 600 && shrine.isActive; frame++)
        {
            var alive = EnemySpawnManager.AvailableEnemies.Where(e => e != null && e.activeInHierarchy).ToList();
            if (alive.Count > 0)
            {
                waves++;
                alive.ForEach(e => e.SetActive(false)); // the wave is cut down
            }
            Engine.Step(1);
        }

        Assert.Equal(3, waves);
        Assert.False(PlayerManager.ChallengeShrineActivated);
        Assert.True(Floor.CurrentRoom.isCleared);
        // InRoom already throws when no chest lies in the cell, so reaching this assertion means
        // the reward chest spawned.
        Assert.NotNull(InRoom<ItemBox>(RoomTypes.Shrine));
    }
}
