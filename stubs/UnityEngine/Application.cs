// Part of the Unity engine stand-in: Application (data path, identity, platform, network state, level loading, URL, quit).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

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
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static void LoadLevel(int index) => SceneManager.LoadScene(index);

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);

        /// <summary>Sets EngineLoop.QuitRequested; at the end of the frame (at once outside a frame)
        /// OnApplicationQuit goes to every active behaviour and every object is destroyed.</summary>
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            EngineLoop.QuitRequested = true;
            Engine.ProcessQuit();
        }
    }
}
