using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Each test starts on an empty scene with its own save folder.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "DralaViaTests", Guid.NewGuid().ToString("N"));
        Clear();
    }

    public void Dispose() => Clear();

    static void Clear()
    {
        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects()) UnityEngine.Object.DestroyImmediate(go);
        Time.timeScale = 1f;
    }
}
