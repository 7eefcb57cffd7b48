// Stand-in for Unity's SceneManager: loading a scene ends the current scene's objects (but those kept with DontDestroyOnLoad) at the end
// of the frame, sets the active scene's name and build index and raises sceneLoaded. Scene contents are not written: the start builds them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
        public static bool operator ==(Scene a, Scene b) => a.name == b.name && a.buildIndex == b.buildIndex;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => buildIndex;
        public GameObject[] GetRootGameObjects() => Engine.SceneObjects().Where(g => g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        /// <summary>The scenes of the build, by index (stand-in only: the start names them).</summary>
        public static List<string> BuildScenes = new List<string>();
        static Scene active = new Scene { name = "", buildIndex = 0 };
        static int? pendingIndex;
        static string pendingName;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => active.name == name ? active : new Scene { name = null, buildIndex = -1 };

        public static void LoadScene(int sceneBuildIndex) => Queue(sceneBuildIndex, sceneBuildIndex < BuildScenes.Count ? BuildScenes[sceneBuildIndex] : sceneBuildIndex.ToString());
        public static void LoadScene(string sceneName)
        {
            int index = BuildScenes.IndexOf(sceneName);
            Queue(index, sceneName);
        }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);

        static void Queue(int index, string name)
        {
            if (pendingName == null) Engine.EndOfFrame += Finish;
            pendingIndex = index; pendingName = name;
        }

        static void Finish()
        {
            Engine.EndOfFrame -= Finish;
            Engine.UnloadScene();
            active = new Scene { name = pendingName, buildIndex = pendingIndex ?? -1 };
            pendingName = null; pendingIndex = null;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        /// <summary>Marks a scene as the active one without unloading anything (stand-in only: the start opens its first scene so).</summary>
        public static void SetActiveScene(int index) => active = new Scene { name = index < BuildScenes.Count ? BuildScenes[index] : index.ToString(), buildIndex = index };
    }
}
