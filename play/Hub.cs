// The hub scene (build index 0) as Unity loads it: the objects holding the game's managers, with the references the scene would
// hold, activated in the order their Awake reads each other; the places the fast travel reaches (HubPlaces.cs) and the portal.
using System;
using DralaVia.Pooling;
using LannoDor;
using PlayerData;
using PlayerItems;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public static class Hub
{
    public static readonly string[] Scenes = { "_Hub", "_Dungeon", "_DungeonTut", "_FinalBoss" };

    public const int BuildIndex = 0;
    static bool title;

    /// <summary>Opens the hub as the game's first scene and builds it, and again whenever the game loads build index 0 (the results'
    /// Submit, a reset, UI_Manager.Restart), as Unity would. With showTitle the game's first load shows the title (PlayerDataManager
    /// .displayMainMenu) and waits for its Start; without it the players are in the hub at once.</summary>
    public static void Load(bool showTitle = false)
    {
        title = showTitle;
        if (SceneManager.BuildScenes.Count == 0) SceneManager.BuildScenes.AddRange(Scenes);
        SceneManager.SetActiveScene(BuildIndex);
        SceneWiring.OnLoad(BuildIndex, Contents);
        Contents();
    }

    static void Contents()
    {
        Managers();
        HubPlaces.Load(UI_Manager.instance);
        // The portal to the run, a hub teleporter from its first Awake as the scene holds it
        GameObject portalSpot = new GameObject("Portal");
        portalSpot.SetActive(false);
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Environment/PortalDoor"), new Vector3(-8, 0, 8), Quaternion.identity, portalSpot.transform)
            .GetComponent<DistortPortal>().isHubTeleporter = true;
        portalSpot.SetActive(true);
        // The loot box and armour stations, and the dye station beside the armour station
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Environment/LootboxStation"), new Vector3(8, 0, 8), Quaternion.identity);
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Environment/ArmorStation"), new Vector3(8, 0, -8), Quaternion.identity);
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Environment/DyeStation"), new Vector3(14, 0, -8), Quaternion.identity);
    }

    /// <summary>The managers every scene of the game holds (players, UI, items, save data, camera), built and activated; sceneObjects
    /// makes the scene's own objects that read the pad after the input manager (which runs first) and before the players spawn.</summary>
    public static void Managers(Action sceneObjects = null)
    {
        Activate(SceneWiring.Create("EventSystem", typeof(EventSystem)));
        GameObject audio = SceneWiring.Create("AudioHQ", typeof(AudioHQ));
        Activate(audio);
        Activate(SceneWiring.Create("Input", typeof(Game_InputManager), typeof(ControlsManager)));
        sceneObjects?.Invoke();
        Activate(SceneWiring.Create("Pooling", typeof(ObjectPoolingManager), typeof(ControllerRumble), typeof(HitFramesController), typeof(ShrapnelManager), typeof(ShockBombManager)));

        GameObject players = SceneWiring.Create("PlayersManagementSystem", typeof(PlayersManagementSystem));
        players.GetComponent<PlayersManagementSystem>().playerPrefab = Resources.Load<GameObject>("Player/Player");
        // The pause menu's options (UI_Manager._OptionsManager), made first so the UI shares them
        GameObject options = SceneWiring.Create("Options", typeof(OptionsManager), typeof(VideoOptionsManager), typeof(GameplayOptionsManager),
            typeof(AudioOptionsManager), typeof(ControlOptionsManager));
        GameObject ui = SceneWiring.Create("UI", typeof(UI_Manager), typeof(World_UI), typeof(OverlayMap.OverlayMapManager));
        ui.GetComponent<UI_Manager>()._DialogueUI.alpha = 0;   // the dialogue box starts hidden, as the scene holds it
        UIScene.Set(ui.GetComponent<UI_Manager>());
        GameObject items = SceneWiring.Create("Items", typeof(PlayerItemManager), typeof(WeaponCreationManager));
        GameObject data = SceneWiring.Create("PlayerDataManager", typeof(PlayerDataManager));
        PlayerDataManager dataManager = data.GetComponent<PlayerDataManager>();
        dataManager._InitialCheckPrefab = Resources.Load<GameObject>("Data/InitialCheck");
        dataManager.displayLoadingScreen = false;
        dataManager.displayMainMenu = title && SceneManager.GetActiveScene().buildIndex == BuildIndex;
        GameObject camera = SceneWiring.Create("Main Camera", typeof(Camera), typeof(CameraController), typeof(VignetteAndChromaticAberration),
            typeof(Antialiasing), typeof(ScreenSpaceAmbientOcclusion), typeof(ColorCorrectionLookup));
        camera.tag = "MainCamera";
        ui.GetComponent<UI_Manager>().mainCam = camera.GetComponent<Camera>();

        GameObject listener = SceneWiring.Create("Listener", typeof(Follow));
        GameObject overlayMap = SceneWiring.Create("OverlayMap");

        Engine.ActivateScene(players, ui, options, items, data, camera, listener, overlayMap);
    }

    static void Activate(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.SetActive(true);
    }
}
