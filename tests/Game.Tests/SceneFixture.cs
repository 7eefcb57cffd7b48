using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Each test starts on an empty scene with its own save folder.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        // A new folder under the temp path for each test instance, so no test sees another's save.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "DralaViaTests", Guid.NewGuid().ToString("N"));
        Clear();
    }

    public void Dispose() => Clear();

    static void Clear()
    {
        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects()) UnityEngine.Object.DestroyImmediate(go);
        // A test that ends paused leaves timeScale at 0. It is put back here.
        Time.timeScale = 1f;
        // the run's seed, the generator, track and difficulty as at start-up: no test hangs on the ones before it
        DungeonData.SeedManager.seed = 0;
        DungeonData.SeedManager.seedindex = 0;
        UnityEngine.Random.InitState(0);
        PlayerData.PlayerDataManager._CurrentTrack = PlayerData.PlayerDataManager.TrackTypes.Forest;
        PlayerData.PlayerDataManager._CurrentDifficulty = PlayerData.PlayerDataManager.DifficultyTypes.Easy;
    }
}
