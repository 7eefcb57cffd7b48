// The hub's places the fast travel (UI_Manager.HubTeleportTo) takes the players to, as the hub scene holds them: the portal's square
// and, each a room of its own hidden until the players go in, the armour, dye, lore and weapon shops and the inn. Each place has its
// going-in cutscene (its walk in and fade, then, at event 4 where the fast travel joins it, the room shown and the players put at its
// spot) and its going-out cutscene (the room hidden again).
using Cutscene;
using UI;
using UnityEngine;

public static class HubPlaces
{
    const int Arrival = 4;      // HubTeleportTo starts a going-in cutscene past its walk in and fade out

    public static void Load(UI_Manager ui)
    {
        ui.portalTpData = Place("Square", new Vector3(-8, 0, 4), false);
        ui.armorShopTpData = Place("ArmorShop", new Vector3(60, 0, 0), true);
        ui.dyeShopTPData = Place("DyeShop", new Vector3(60, 0, 40), true);
        ui.loreShopTPData = Place("LoreShop", new Vector3(60, 0, 80), true);
        ui.weaponShopTPData = Place("WeaponShop", new Vector3(-60, 0, 0), true);
        ui.innTPData = Place("Inn", new Vector3(-60, 0, 40), true);
    }

    static UI_Manager.HubTPData Place(string name, Vector3 spot, bool room)
    {
        var place = new GameObject(name);
        place.transform.position = spot;
        place.SetActive(!room);
        var goingIn = new CutsceneController.CutsceneEvent[Arrival + 1];
        for (int i = 0; i < Arrival; i++) goingIn[i] = new CutsceneController.CutsceneEvent();
        goingIn[Arrival] = new CutsceneController.CutsceneEvent
        {
            activateData = new ActivateObjects { objToActivate = room ? new[] { place } : null }, playersTo = place.transform, duration = 0
        };
        var goingOut = new[] { new CutsceneController.CutsceneEvent { activateData = new ActivateObjects { objToDeactivate = room ? new[] { place } : null } } };
        return new UI_Manager.HubTPData { goinInCutsceneController = Cutscene(name + "GoingIn", goingIn), goingOutCutsceneController = Cutscene(name + "GoingOut", goingOut) };
    }

    static CutsceneController Cutscene(string name, CutsceneController.CutsceneEvent[] events)
    {
        CutsceneController cutscene = new GameObject(name).AddComponent<CutsceneController>();
        cutscene.events = events;
        return cutscene;
    }
}
