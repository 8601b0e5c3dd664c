// Part of the Unity engine stand-in: Time, Input, Screen, Camera, Debug, Animator, audio, particles, sprites, Android classes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Game time: every frame is a fixed 1/30 s of unscaled time, scaled by timeScale.</summary>
    public static class Time
    {
        internal const float Step = 1f / 30f;
        static double scaled, unscaled;
        static int frames;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Step * timeScale;
        public static float unscaledDeltaTime => Step;
        public static float time => (float)scaled;
        public static double timeAsDouble => scaled;
        public static double unscaledTimeAsDouble => unscaled;
        /// <summary>
        /// Real time here is the simulated unscaled frame clock, so it moves only when frames
        /// advance, not with the wall clock as in Unity.
        /// </summary>
        public static double realtimeSinceStartupAsDouble => unscaled;
        public static int frameCount => frames;

        internal static void Advance() { frames++; scaled += Step * timeScale; unscaled += Step; }
        internal static void Reset() { scaled = unscaled = 0; frames = 0; timeScale = 1f; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>Mouse and keys as the typed commands set them; Down/Up flags last one frame.</summary>
    public static class Input
    {
        static Vector3 mouse;
        static bool down, up;
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is ever reported here; every other button reads false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        internal static void Pointer(Vector2 position, bool press, bool release)
        {
            mouse = new Vector3(position.x, position.y, 0);
            if (press) down = true;
            if (release) up = true;
        }
        internal static void KeyUp(KeyCode k) { keysUp.Add(k); }
        internal static void EndFrame()
        {
            down = up = false;
            keysUp.Clear();
        }
        internal static void Reset()
        {
            EndFrame();
            mouse = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, where Unity reports the real window or display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        /// <summary>
        /// Only stored here, with no effect on the device, unlike Unity.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>An orthographic camera: the screen's height spans 2 * orthographicSize world units around the camera's position.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Cameras start orthographic here, while a new Unity camera starts in perspective.
        /// </summary>
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

        /// <summary>The enabled camera on an active object tagged MainCamera, else the first such camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                Engine.cameras.RemoveAll(c => c.destroyed);
                foreach (Camera c in Engine.cameras)
                {
                    if (!c.isActiveAndEnabled || c.gameObject.pending) continue;
                    if (c.gameObject.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float UnitsPerPixel => 2f * m_OrthographicSize / Screen.height;

        /// <summary>
        /// Always uses the orthographic mapping and ignores the orthographic flag and any rotation,
        /// unlike Unity, which honours both.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }

        /// <summary>
        /// Unity does not move a camera when it is added; here a camera at the origin is set back
        /// to z = -10.
        /// </summary>
        internal override void OnAdded()
        {
            if (transform.localPosition == Vector3.zero) transform.localPosition = new Vector3(0, 0, -10);
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(object message) { if (logEnabled) Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
    }

    /// <summary>Logs go to standard output while Debug.unityLogger.logEnabled.</summary>
    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string prefix, object message) => unityLogger.Log(prefix + (message == null ? "Null" : message.ToString()));

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) { if (unityLogger.logEnabled) Engine.Report(exception); }
    }

    // ---- animation, audio, particles, sprites ----
    /// <summary>Remembers its parameters (a trigger reads as a set bool) and the last state played.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    /// <summary>Plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public void Play() { }
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        /// <summary>
        /// isPlaying stays true until Stop; a Unity system stops on its own once a non-looping run
        /// ends.
        /// </summary>
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] string m_SortingLayerName = "Default";
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    /// <summary>A blank sprite: a name, a pixel rect (100 x 100 by default) and 100 pixels per unit.</summary>
    public class Sprite : Object
    {
        [SerializeField] Rect m_Rect = new Rect(0, 0, 100, 100);
        static readonly Dictionary<string, Sprite> named = new Dictionary<string, Sprite>();

        internal Sprite() { }
        public Rect rect => m_Rect;


        /// <summary>The blank sprite of that name (one per name), as data files refer to sprites.</summary>
        internal static Sprite Named(string name)
        {
            if (!named.TryGetValue(name, out Sprite s) || s == null) named[name] = s = new Sprite { name = name };
            return s;
        }
        internal static void ClearNamed() => named.Clear();
    }

    /// <summary>Java objects exist only on Android: constructing one throws here.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) : this() => throw OffAndroid(className);
        internal AndroidJavaObject() { }
        internal static Exception OffAndroid(string className) => new Exception("AndroidJavaObject " + className + " is only available on Android");

        public void Call(string methodName, params object[] args) => throw OffAndroid(methodName);
        public T Call<T>(string methodName, params object[] args) => throw OffAndroid(methodName);
        public T CallStatic<T>(string methodName, params object[] args) => throw OffAndroid(methodName);
        public T GetStatic<T>(string fieldName) => throw OffAndroid(fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw OffAndroid(className);
    }
}
