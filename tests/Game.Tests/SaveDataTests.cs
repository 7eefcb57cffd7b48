/*
 * Exercises saving and loading GameData, the first-load check across hub reloads, and the video,
 * gameplay and control options, all from a freshly loaded hub. Tests change the shared GameData or
 * the options, then trigger a save, a reset or a reload of the hub scene. They read the values
 * back from a new GameData, the save file, PlayerPrefs or the reloaded scene.
 */
using System.IO;
using System.Linq;
using OverlayMap;
using PlayerData;
using PlayerItems;
using UI;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The save, the run's setup from it, and the options menus, from the hub as the start builds it.</summary>
public class SaveDataTests : HubTest
{
    /// <summary>
    /// The data manager's live GameData, shared with the hub's objects.
    /// </summary>
    static GameData Data => PlayerDataManager.instance.Data;
    /// <summary>
    /// Full path of the save file under the platform's persistent data folder.
    /// </summary>
    static string SaveFile => Path.Combine(Application.persistentDataPath, "GameData.sav");
    static OptionsManager Options => UI_Manager.instance._OptionsManager;

    // The hub loaded again, as a scene load does (objects kept with DontDestroyOnLoad live on)
    void Restart()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(Hub.BuildIndex);
        // Three steps let the reloaded scene's objects start.
        Engine.Step(3);
    }

    /// <summary>
    /// Selects the button, then tilts Horizontal by the given value for one step, as stepping a
    /// menu option left or right would.
    /// </summary>
    void Select(Component button, float axis)
    {
        EventSystem.current.SetSelectedGameObject(button.gameObject);
        pad.SetActionState("Horizontal", false, axis);
        Engine.Step(1);
        pad.SetActionState("Horizontal", false, 0f);
        Engine.Step(1);
    }

    [Fact]
    public void QuittingWritesAnEncryptedSaveThatAFreshDataLoadsBack()
    {
        Data.BossCurrency = 7;
        Data.TutorialCompleted = true;
        Data.EnemiesEncountered.Add("Slime");
        Data.BossesDefeated = 2;
        int sent = Analytics.SentEvents.Count;

        // Quitting writes the save and sends the session analytics event.
        Application.Quit();

        string onDisk = File.ReadAllText(SaveFile);
        // Neither a field name nor a stored value appears in the file as plain text.
        Assert.DoesNotContain("BossCurrency", onDisk);
        Assert.DoesNotContain("Slime", onDisk);
        // A new instance holds no state of its own, so everything it has after loading comes from
        // the file.
        GameData fresh = ScriptableObject.CreateInstance<GameData>();
        fresh.LoadData();
        Assert.Equal(7, fresh.BossCurrency);
        Assert.True(fresh.TutorialCompleted);
        Assert.Equal(new[] { "Slime" }, fresh.EnemiesEncountered);
        Assert.Equal(0, fresh.BossesDefeated); // the run's records are not kept
        // Skip leaves out the events sent before the quit.
        Assert.Contains(Analytics.SentEvents.Skip(sent), e => e.name == "Session Totals");
    }

    [Fact]
    public void ItemsUnlockedAreSavedByKeycodeAndAMissingSaveLocksThemAgain()
    {
        // Builds two fresh weapon entries, the first marked initial, so every load starts from the
        // same list.
        GameData WithItems()
        {
            GameData d = ScriptableObject.CreateInstance<GameData>();
            d.MASTER_WEAPONS_LIST.Add(new PlayerItem { Keycode = "Sword", IsInitial = true });
            d.MASTER_WEAPONS_LIST.Add(new PlayerItem { Keycode = "Axe" });
            return d;
        }
        GameData saved = WithItems();
        saved.LoadData();
        Assert.False(saved.MASTER_WEAPONS_LIST[1].IsUnlocked);
        saved.MASTER_WEAPONS_LIST[1].IsUnlocked = true;
        saved.SaveData();

        GameData loaded = WithItems();
        // A separate instance loads the Axe unlocked, so unlocks are matched to entries by
        // keycode, not by object.
        loaded.LoadData();
        Assert.True(loaded.MASTER_WEAPONS_LIST[0].IsUnlocked);
        Assert.True(loaded.MASTER_WEAPONS_LIST[1].IsUnlocked);

        // Deleting the save relocks every entry except the initial ones.
        loaded.DeleteSaveFile();
        Assert.False(File.Exists(SaveFile));
        Assert.True(loaded.MASTER_WEAPONS_LIST[0].IsUnlocked);
        Assert.False(loaded.MASTER_WEAPONS_LIST[1].IsUnlocked);
    }

    [Fact]
    public void ResetDataDeletesTheSaveAndPrefsAndTheNextStartIsAFirstLoad()
    {
        Data.BossCurrency = 5;
        Data.SaveData();
        // A preference set here must be cleared by the reset along with the save.
        PlayerPrefs.SetInt("VSync", 0);

        Options.ConfirmResetData();
        Engine.Step(1);

        Assert.False(File.Exists(SaveFile));
        Assert.False(PlayerPrefs.HasKey("VSync"));
        Assert.Equal(0, Data.BossCurrency);
        // After a reset the next start counts as a first load again, and an InitialCheck exists.
        Assert.True(PlayerDataManager.IsInitialLoad);
        Assert.NotNull(InitialCheck.instance);
    }

    [Fact]
    public void ANewGameStartsFromTheStartingStateAndLaterScenesKeepTheData()
    {
        // The test's first hub load counts as a first load.
        Assert.True(PlayerDataManager.IsInitialLoad);
        Data.BossCurrency = 3;

        Restart(); // InitialCheck lives on: not a first load, the data is not read again
        Assert.False(PlayerDataManager.IsInitialLoad);
        Assert.Equal(3, Data.BossCurrency);

        Object.DestroyImmediate(InitialCheck.instance.gameObject);
        Restart(); // a first launch with no save file
        Assert.True(PlayerDataManager.IsInitialLoad);
        Assert.Equal(0, Data.BossCurrency);
        Assert.False(Data.TutorialCompleted);
        // A first load builds the starting state's four end-game loot box groups.
        Assert.Equal(4, Data.LootBoxEndGameGroups.Count);
    }

    [Fact]
    public void AVideoOptionChosenIsAppliedAndReadBackOnTheNextStart()
    {
        VideoOptionsManager video = Options._VideoOptionsManager;
        Assert.Equal(1920, Screen.width);

        Options.OpenVideoOptions();
        Select(video.ResolutionButton, 1f);
        Assert.Equal(1920, Screen.width); // stepping only shows the choice
        // SetResolution applies the chosen 2560 width, and VSync switches vsync off.
        video.SetResolution();
        video.VSync();
        Assert.Equal(2560, Screen.width);
        Assert.Equal(0, QualitySettings.vSyncCount);

        // The screen and vsync are restored by hand, so the values seen after Restart can only
        // come from the saved options.
        Screen.SetResolution(1920, 1080, true);
        QualitySettings.vSyncCount = 1;
        Restart();
        Assert.Equal(2560, Screen.width);
        Assert.Equal(0, QualitySettings.vSyncCount);
        // The resolution label shows the stored choice as width x height.
        Assert.Equal("2560x1440", Options._VideoOptionsManager.ResolutionText.text);
    }

    [Fact]
    public void GameplayAndControlOptionsReachTheMapAndTheRumble()
    {
        GameObject icon = new GameObject("MapIcon");
        // An icon yawed 45 degrees with a pitch of 30; LockRotation keeps its yaw on the map
        // pivot's, which starts at 45.
        icon.transform.eulerAngles = new Vector3(30, 45, 0);
        icon.AddComponent<LockRotation>();
        Transform pivot = OverlayMapManager.instance.MapRotationPivot;
        Assert.Equal(45f, pivot.localEulerAngles.y, 3);

        // Toggling map rotation sets the pivot's yaw to 0, and the locked icon follows while
        // keeping its pitch.
        Object.FindObjectOfType<GameplayOptionsManager>().RotatedMap();
        Options.OpenControlsOptions();
        // One step left lowers the rumble power from 1 to 0.9.
        Select(Options._ControlOptionsMenu.RumblePowerButton, -1f);
        ControllerRumble.Get.AddRumble(1f, new Vector2(1f, 0.5f));

        Assert.Equal(0f, pivot.localEulerAngles.y, 3);
        Assert.Equal(0f, icon.transform.eulerAngles.y, 3);
        Assert.Equal(30f, icon.transform.eulerAngles.x, 3);
        // Each motor is scaled by 0.9: 1 × 0.9 = 0.9 and 0.5 × 0.9 = 0.45.
        Assert.Equal(0.9f, pad.GetVibration(0), 3);
        Assert.Equal(0.45f, pad.GetVibration(1), 3);

        // The modifier is reset by hand, so a value of 0.9 after Restart must come from the saved
        // option.
        ControllerRumble.rumbleModifier = 1f;
        Restart();
        Assert.Equal(0f, OverlayMapManager.instance.MapRotationPivot.localEulerAngles.y, 3);
        Assert.Equal(0.9f, ControllerRumble.rumbleModifier, 3);
    }
}
