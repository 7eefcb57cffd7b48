// The tutorial's scene (build index 2, "_DungeonTut") as Unity loads it for a new game (UI_Manager.TutorialCheck): the managers every
// scene holds (Hub.Managers), the tutorial's floor (the dungeon's floor object, its one room laid out in the scene, so
// LocalDungeonData.isTutorial: nothing is generated), the TutorialManager, its target dummy in front of the player, and the portal
// out of it (DistortPortal: TutDone, then the run's first floor).
using DungeonData;
using UnityEngine;

public static class TutorialScene
{
    public const int BuildIndex = 2;
    public static readonly Vector3 PortalPos = new Vector3(0, 0, 12);
    public static readonly Vector3 DummyPos = new Vector3(0, 0, 3);

    /// <summary>Builds the tutorial's scene whenever the game loads build index 2.</summary>
    public static void Register() => SceneWiring.OnLoad(BuildIndex, Load);

    public static void Load()
    {
        Hub.Managers();
        GameObject floor = DungeonScene.Floor();
        LocalDungeonData data = floor.GetComponent<LocalDungeonData>();
        data.isTutorial = true;
        data.CurrentRoom = new Room { _Type = RoomTypes.Starting, Center = new Vector3(0, 0, 6), Size = new Vector3(16, 0, 24), isCleared = true };
        data._Rooms.Add(data.CurrentRoom);
        floor.SetActive(true);
        new GameObject("TutorialManager").AddComponent<TutorialManager>();
        Object.Instantiate(Resources.Load<GameObject>("Environment/TargetDummy"), DummyPos, Quaternion.identity);
        Object.Instantiate(Resources.Load<GameObject>("Environment/PortalDoor"), PortalPos, Quaternion.identity);
    }
}
