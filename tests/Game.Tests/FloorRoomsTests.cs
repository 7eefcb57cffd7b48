using System.Linq;
using DungeonData;
using Loot;
using PlayerData;
using UnityEngine;
using Xunit;

/// <summary>The special rooms of a floor reached as the hub's portal leads: what they hold, used with the stick, Interact and Submit.</summary>
public class FloorRoomsTests : FloorTest
{
    PlayerManager Manager => PlayersManagementSystem.instance.GetPlayerManager(0);

    void Push(int action)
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
        Push(18);
        for (int i = 0; i < 20 && (UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.None || UI.UI_Manager.instance.DialogueUp); i++) Push(14);
    }

    T InRoom<T>(RoomTypes type) where T : Component
    {
        Room room = RoomOf(type);
        return Object.FindObjectsOfType<T>().First(c => room._Cell.Bounds.Contains_Float(c.transform.position.x / 4f, c.transform.position.z / 4f));
    }

    [Fact]
    public void TheShopRoomSellsHealthShieldTonicAndTheMapForCoresAndRefusesWithTooFew()
    {
        EnterFloor();
        WalkInto(RoomOf(RoomTypes.Shop));
        Manager.LoseHealth_Shrine(2);
        int health = Manager.Health, shield = Manager.Shield, runes = Shrines.ShrineManager.ShrineEffects[0].Count;

        TalkAt(InRoom<HealthShop>(RoomTypes.Shop));
        Assert.Equal(health, Manager.Health);

        Manager.CurrencyPickup(25 - Manager.Currency);
        foreach (ShopBase stall in new ShopBase[] { InRoom<HealthShop>(RoomTypes.Shop), InRoom<ShieldShop>(RoomTypes.Shop), InRoom<TonicShop>(RoomTypes.Shop), InRoom<MapShop>(RoomTypes.Shop) })
            TalkAt(stall);

        Assert.Equal(0, Manager.Currency);
        Assert.True(Manager.Health > health && Manager.Shield > shield);
        Assert.Equal(runes + 1, Shrines.ShrineManager.ShrineEffects[0].Count);
        Assert.All(Floor._Rooms, r => Assert.True(r._MapWall.activeSelf));
    }

    [Fact]
    public void TheShrineRoomHoldsAShrineToPrayAt()
    {
        EnterFloor();
        WalkInto(RoomOf(RoomTypes.Shrine));
        Shrines.ShrineBase shrine = InRoom<Shrines.ShrineBase>(RoomTypes.Shrine);
        int uses = shrine.Uses;

        Manager.CurrencyPickup(20);
        while (Manager.Shield < 6) Manager.ShieldPickup();
        TalkAt(shrine);

        Assert.Equal(uses - 1, shrine.Uses);
    }

    [Fact]
    public void TheTreasureRoomsChestOpensToPickupsThatRestOnTheFloorAndAreCollected()
    {
        EnterFloor();
        WalkInto(RoomOf(RoomTypes.Treasure));
        Manager.LoseHealth_Shrine(2);
        int life = Manager.Health + Manager.Shield;
        ItemBox chest = InRoom<ItemBox>(RoomTypes.Treasure);

        Program.WalkTo(pad, chest.transform.position + new Vector3(0, 0, -1.5f));
        Push(18);
        Program.WalkTo(pad, chest.transform.position + new Vector3(0, 0, -6f));
        Engine.Step(100);

        Assert.True(chest.opened);
        PickupObj[] pickups = Object.FindObjectsOfType<PickupObj>();
        Assert.NotEmpty(pickups);
        Assert.All(pickups, p => Assert.Equal((Vector3.zero, 0.3f), (p.GetComponent<Rigidbody>().velocity, p.transform.position.y)));
        foreach (PickupObj pickup in pickups) Program.WalkTo(pad, pickup.transform.position);
        Assert.True(Manager.Health + Manager.Shield > life);
    }

    [Fact]
    public void TheTreasureRoomsJarsBreakToTheSword()
    {
        EnterFloor();
        WalkInto(RoomOf(RoomTypes.Treasure));
        JarHealth jar = InRoom<JarHealth>(RoomTypes.Treasure);
        GameObject shards = jar.breakTargert;

        Program.WalkTo(pad, jar.transform.position + new Vector3(0, 0, -1f));
        Program.WalkTo(pad, jar.transform.position + new Vector3(0, 0, -0.9f));
        Push(0);
        Engine.Step(30);

        Assert.False(jar.gameObject.activeSelf);
        Assert.True(shards.activeSelf);
    }
}
