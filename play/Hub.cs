// The hub scene (build index 0) as Unity loads it: the objects holding the game's managers, with the references the scene would
// hold, activated in the order their Awake reads each other.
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

    public static void Load()
    {
        if (SceneManager.BuildScenes.Count == 0) SceneManager.BuildScenes.AddRange(Scenes);
        SceneManager.SetActiveScene(0);

        Activate(SceneWiring.Create("EventSystem", typeof(EventSystem)));
        GameObject audio = SceneWiring.Create("AudioHQ", typeof(AudioHQ));
        Activate(audio);
        Activate(SceneWiring.Create("Input", typeof(Game_InputManager), typeof(ControlsManager)));
        Activate(SceneWiring.Create("Pooling", typeof(ObjectPoolingManager), typeof(ControllerRumble), typeof(HitFramesController), typeof(ShrapnelManager), typeof(ShockBombManager)));

        GameObject players = SceneWiring.Create("PlayersManagementSystem", typeof(PlayersManagementSystem));
        players.GetComponent<PlayersManagementSystem>().playerPrefab = Resources.Load<GameObject>("Player/Player");
        GameObject ui = SceneWiring.Create("UI", typeof(UI_Manager), typeof(World_UI), typeof(OverlayMap.OverlayMapManager));
        GameObject items = SceneWiring.Create("Items", typeof(PlayerItemManager), typeof(WeaponCreationManager));
        GameObject data = SceneWiring.Create("PlayerDataManager", typeof(PlayerDataManager));
        PlayerDataManager dataManager = data.GetComponent<PlayerDataManager>();
        dataManager._InitialCheckPrefab = Resources.Load<GameObject>("Data/InitialCheck");
        dataManager.displayLoadingScreen = false;
        GameObject camera = SceneWiring.Create("Main Camera", typeof(Camera), typeof(CameraController), typeof(VignetteAndChromaticAberration),
            typeof(Antialiasing), typeof(ScreenSpaceAmbientOcclusion), typeof(ColorCorrectionLookup));
        camera.tag = "MainCamera";

        GameObject listener = SceneWiring.Create("Listener", typeof(Follow));
        GameObject overlayMap = SceneWiring.Create("OverlayMap");

        Activate(players, ui, items, data, camera, listener, overlayMap);
    }

    static void Activate(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.SetActive(true);
    }
}
