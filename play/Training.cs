// The training arena, a scene of its own ("_Training"; its boss choice opens a portal to the scene's boss lair, which the hub's portals,
// all leading to the run, would not): the managers every scene holds, A*, the enemy managers and boss lair, and the arena as the scene
// holds it: the selection station (EnemySelect: base enemies, bosses by their difficulty, groups by difficulty name), the arena's door
// (locked), the lock trigger inside it and the way out (ArenaEntrance), and ArenaTrainingManager.
using DungeonData;
using Enemies;
using PlayerData;
using Selector;
using Training;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Enemies.Enemy;

public static class TrainingArena
{
    public const string Name = "_Training";
    public static readonly Vector3 Center = new Vector3(116, 0, 37), SpawnPos = Center + new Vector3(0, 0, 6);
    static readonly EnemyType[] enemies = { EnemyType.Slime, EnemyType.Charger, EnemyType.JellyFish, EnemyType.Nugz, EnemyType.Automaton };
    static readonly PlayerDataManager.DifficultyTypes[] bosses = { PlayerDataManager.DifficultyTypes.Easy, PlayerDataManager.DifficultyTypes.Medium,
        PlayerDataManager.DifficultyTypes.Hard, PlayerDataManager.DifficultyTypes.Insane, PlayerDataManager.DifficultyTypes.Satanic };

    /// <summary>Opens the arena scene and builds it, and again whenever the game loads it (a boss's return portal reloads it); the
    /// players stand at the station.</summary>
    public static void Load()
    {
        if (SceneManager.BuildScenes.Count == 0) SceneManager.BuildScenes.AddRange(Hub.Scenes);
        if (!SceneManager.BuildScenes.Contains(Name)) SceneManager.BuildScenes.Add(Name);
        SceneManager.SetActiveScene(SceneManager.BuildScenes.IndexOf(Name));
        SceneWiring.OnLoad(SceneManager.BuildScenes.IndexOf(Name), Contents);
        Contents();
    }

    static void Contents()
    {
        EnemyGroups.Managers("ArenaManagers");
        BossLairScene.Create().SetActive(true);

        // The arena's objects read the pad: made after the input manager and before the players spawn, so they see a press first
        GameObject[] arena = null;
        Hub.Managers(() => arena = Arena());
        foreach (GameObject go in arena) go.SetActive(true);
        for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            PlayersManagementSystem.instance.GetPlayerController(i).transform.position = arena[2].transform.position + new Vector3(i, 0, -1);
    }

    // The door, the arena's manager and the station, inactive; the lock trigger and the way out stay off until a choice arms them
    static GameObject[] Arena()
    {
        GameObject doorObject = SceneWiring.Create("ArenaDoor", typeof(BoxCollider), typeof(Animation), typeof(DoorObj));
        doorObject.transform.position = Center + new Vector3(0, 0, -15);
        doorObject.GetComponent<BoxCollider>().size = new Vector3(6, 4, 1);
        DoorObj door = doorObject.GetComponent<DoorObj>();
        door._Left.enabled = door._Right.enabled = false;     // locked: the gap closed, the bouncer on

        ArenaEntrance locker = Entrance("Locker", Center + new Vector3(0, 0, -11), door, true);
        ArenaEntrance opener = Entrance("Opener", Center + new Vector3(-4, 0, -11), door, false);

        GameObject arena = SceneWiring.Create("ArenaTrainingManager", typeof(ArenaTrainingManager));
        ArenaTrainingManager manager = arena.GetComponent<ArenaTrainingManager>();
        manager.SpawnPos = SpawnPos;
        manager.Opener = opener.gameObject;
        manager.LockerOutside = locker.gameObject;
        manager.WormBoss = Resources.Load<GameObject>("Bosses/WormBoss");      // the bosses its choice spawns again after a fight
        manager.SpawnerBoss = Resources.Load<GameObject>("Bosses/SpawnerBoss");
        manager.BuilderBoss = Resources.Load<GameObject>("Bosses/BuilderBoss");
        manager.DieBoss = Resources.Load<GameObject>("Bosses/DieBoss");
        manager.MachineBoss = Resources.Load<GameObject>("Bosses/MachineBoss");

        GameObject station = SceneWiring.Create("EnemySelect", typeof(BoxCollider), typeof(EnemySelect));
        station.transform.position = Center + new Vector3(0, 0, -22);
        station.GetComponent<BoxCollider>().isTrigger = true;
        station.GetComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        EnemySelect select = station.GetComponent<EnemySelect>();
        select.stationType = StationTutorialManager.Station.None;
        select.Locker = locker.gameObject;
        select.Door = door;
        select.playerPos.localPosition = new Vector3(0, 0, -1);
        var choices = new System.Collections.Generic.List<GameObject>();
        foreach (EnemyType type in enemies)
            choices.Add(Choice(station, type.ToString(), new Enemy(type, EnemyRarity.Normal, EnemyModifier.None, EnemyPassive.None, 0, 0)));
        foreach (PlayerDataManager.DifficultyTypes difficulty in bosses)
            choices.Add(Choice(station, difficulty + " Boss", new Enemy(EnemyType.None, EnemyRarity.Normal, EnemyModifier.Boss, EnemyPassive.None, 0, 0) { SpecialModNum = (int)difficulty }));
        foreach (PlayerDataManager.DifficultyTypes difficulty in bosses)
            choices.Add(Choice(station, difficulty.ToString(), null));
        select.objects = choices.ToArray();
        return new[] { doorObject, arena, station };
    }

    static ArenaEntrance Entrance(string name, Vector3 position, DoorObj door, bool locks)
    {
        GameObject go = SceneWiring.Create(name, typeof(BoxCollider), typeof(ArenaEntrance));
        go.transform.position = position;
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<BoxCollider>().size = new Vector3(locks ? 6 : 2, 3, 2);
        ArenaEntrance entrance = go.GetComponent<ArenaEntrance>();
        entrance.Door = door;
        entrance.Lock = entrance.Inside = locks;
        return entrance;
    }

    // A shown choice of the station: an enemy or boss (EnemySelection), or a group named by its difficulty
    static GameObject Choice(GameObject station, string name, Enemy enemy)
    {
        var go = new GameObject(name);
        go.transform.SetParent(station.transform, false);
        if (enemy != null) go.AddComponent<EnemySelection>().EnemyData = enemy;
        return go;
    }
}
