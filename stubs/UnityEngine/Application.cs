// Part of the Unity engine stand-in: Application (data path, identity, platform, network state, level loading, URL, quit).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Env UNITY_PERSISTENT_DATA_PATH, else ./UnityData (created).</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "UnityData" : p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string identifier => "com.example.game";
        public static string version => "1.0";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);

        /// <summary>Sets EngineLoop.QuitRequested; at the end of the frame (at once outside a frame)
        /// OnApplicationQuit goes to every active behaviour and every object is destroyed.</summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
            Engine.ProcessQuit();
        }
    }
}
