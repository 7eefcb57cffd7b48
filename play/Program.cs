// The start: does the host's part for the hub scene (build index 0) as Unity would, and no more. It creates the objects that hold
// the game's managers now in the build, sets the references their Awake and Start read, runs the frame loop and prints the game's log.
using DralaVia.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        SceneManager.BuildScenes.Add("Hub");
        SceneManager.SetActiveScene(0);

        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("EventSystem", typeof(EventSystem));
        var audio = new GameObject("AudioHQ").AddComponent<AudioHQ>();
        audio.audioData = ScriptableObject.CreateInstance<AudioData>();
        new GameObject("ObjectPoolingManager").AddComponent<ObjectPoolingManager>();
        new GameObject("ControllerRumble").AddComponent<ControllerRumble>();

        Debug.Log("Scene " + SceneManager.GetActiveScene().name + " started");
        Engine.Step(150);
        Debug.Log("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.00") + " s of game time; camera at " + camera.transform.position);
        return 0;
    }
}
