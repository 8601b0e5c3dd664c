// Part of the Unity engine stand-in: UnityEngine.SceneManagement (scenes built by registered builders).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handleValue;
        internal string sceneName;

        public string name => sceneName ?? "";

        public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
        public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
        public override bool Equals(object o) => o is Scene s && s.handleValue == handleValue;
        public override int GetHashCode() => handleValue;
    }

    /// <summary>
    /// Scenes are made by builders registered by name (index = registration order). A load waits for
    /// the start of the next frame; a single load destroys every root object except DontDestroyOnLoad
    /// ones, then runs the builder; Awake/OnEnable run once the builder is done.
    /// </summary>
    public static class SceneManager
    {
        static readonly List<string> names = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(string name, AsyncOperation op)> requests = new List<(string, AsyncOperation)>();
        static Scene active;
        static int nextHandle = 1;

        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) names.Add(name);
            builders[name] = build;
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
                return null;
            }
            return LoadSceneAsync(names[sceneBuildIndex]);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (sceneName == null || !builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            requests.Add((sceneName, op));
            return op;
        }

        internal static int ActiveHandle => active.handleValue;
        internal static bool IsLoaded(int handle) => loaded.Exists(s => s.handleValue == handle);

        internal static Scene FromHandle(int handle)
        {
            if (handle == Engine.DontDestroyHandle) return new Scene { handleValue = handle, sceneName = "DontDestroyOnLoad" };
            foreach (Scene s in loaded) if (s.handleValue == handle) return s;
            return default;
        }

        /// <summary>Runs the waiting loads, in order.</summary>
        internal static void ProcessLoads()
        {
            // Loads asked for while these scenes load (in Awake) wait for the next frame, as in the engine.
            for (int n = requests.Count; n > 0 && requests.Count > 0; n--)
            {
                var r = requests[0];
                requests.RemoveAt(0);
                Load(r.name);
                r.op.done = true;
            }
        }

        static void Load(string name)
        {
            foreach (GameObject go in Engine.Roots(null))
                if (go.sceneHandle != Engine.DontDestroyHandle) Engine.DestroyNow(go);
            loaded.Clear();
            var scene = new Scene { handleValue = nextHandle++, sceneName = name };
            loaded.Add(scene);
            active = scene;
            Engine.BeginPending();
            try { Engine.Guard(builders[name], null); }
            finally { Engine.EndPending(); }
        }

        internal static void ResetState()
        {
            loaded.Clear();
            requests.Clear();
            active = default;
        }
    }
}
