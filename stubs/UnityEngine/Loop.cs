// Part of the Unity engine stand-in: the object registry, message dispatch and the player loop with its typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The player loop. Frame(): time advances a fixed 1/30 s (scaled by Time.timeScale), pending
    /// scene loads run, then Start, FixedUpdate, 2D/3D triggers, Update, coroutines, LateUpdate,
    /// delayed Destroy, end-of-frame coroutines. Typed commands drive input and call methods.
    /// </summary>
    public static class EngineLoop
    {
        public static bool QuitRequested { get; internal set; }

        public static void Frame() => Engine.Frame();

        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.Step - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause(paused) to every active behaviour.</summary>
        public static void Pause(bool paused)
        {
            // Only OnApplicationPause is sent here, whereas Unity also sends OnApplicationFocus
            // when the application loses or regains focus.
            Engine.Broadcast("OnApplicationPause", paused, true);
            PlayerPrefs.Flush();
        }

        /// <summary>An object by path (names joined by '/' from a root of any loaded scene, DontDestroyOnLoad too); active ones first.</summary>
        public static GameObject Find(string path) => Engine.FindPath(path, false);

        /// <summary>The root objects of every loaded scene (DontDestroyOnLoad included), in creation order.</summary>
        public static GameObject[] Roots() => Engine.Roots(null).ToArray();

        /// <summary>Destroys every object without messages, resets time, input, scenes and loaded resources
        /// (scene and prefab registrations stay) and reloads PlayerPrefs from the current persistentDataPath.</summary>
        public static void Reset()
        {
            Engine.Reset();
            QuitRequested = false;
        }

        public static void RunConsole(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string t = line.Trim();
                if (t.Length == 0 || t.StartsWith("#")) continue;
                output.WriteLine("> " + t);
                if (!Execute(t, output)) break;
            }
        }

        /// <summary>Runs one typed command; false once the game has quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return !QuitRequested;
            List<string> a = Split(line, out List<int> ends);
            string cmd = a[0].ToLowerInvariant();
            try
            {
                switch (cmd)
                {
                    case "wait": Run(F(a, 1)); break;
                    case "tap": Tap(new Vector2(F(a, 1), F(a, 2))); break;
                    case "swipe": Swipe(new Vector2(F(a, 1), F(a, 2)), new Vector2(F(a, 3), F(a, 4))); break;
                    case "key":
                        if (a.Count < 2 || !Enum.TryParse(a[1], true, out KeyCode key)) { output.WriteLine("unknown key " + (a.Count > 1 ? a[1] : "")); break; }
                        Key(key);
                        break;
                    case "call": Call(a, output); break;
                    case "press": UICommands.Press(Arg(a, 1), output); break;
                    case "hold": UICommands.Hold(Arg(a, 1), F(a, 2), output); break;
                    case "type":
                        {
                            string rest = ends.Count > 1 ? line.Substring(ends[1]).Trim() : "";
                            if (rest.Length >= 2 && rest.StartsWith("\"") && rest.EndsWith("\"")) rest = rest.Substring(1, rest.Length - 2);
                            UICommands.Type(Arg(a, 1), rest, output);
                            break;
                        }
                    case "show": UICommands.Show(a.Count > 1 ? a[1] : "", output); break;
                    case "quit":
                        Application.Quit();
                        Engine.ProcessQuit();
                        break;
                    default: output.WriteLine("unknown command " + a[0]); break;
                }
            }
            catch (FormatException) { output.WriteLine("bad arguments: " + line); }
            catch (Exception e) { Engine.Report(e); }
            PlayerPrefs.Flush();
            return !QuitRequested;
        }

        static string Arg(List<string> a, int i) => i < a.Count ? a[i] : "";
        static float F(List<string> a, int i) => i < a.Count ? float.Parse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture) : throw new FormatException();

        /// <summary>Splits on spaces, keeping "quoted parts" together; ends[i] is the index after token i.</summary>
        static List<string> Split(string line, out List<int> ends)
        {
            var tokens = new List<string>();
            ends = new List<int>();
            int i = 0;
            while (i < line.Length)
            {
                while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
                if (i >= line.Length) break;
                var sb = new StringBuilder();
                if (line[i] == '"')
                {
                    i++;
                    while (i < line.Length && line[i] != '"') sb.Append(line[i++]);
                    i++;
                }
                else while (i < line.Length && !char.IsWhiteSpace(line[i])) sb.Append(line[i++]);
                tokens.Add(sb.ToString());
                ends.Add(Math.Min(i, line.Length));
            }
            return tokens;
        }

        // ---- input commands ----
        static void Tap(Vector2 p)
        {
            Input.Pointer(p, true, false);
            Frame();
            Input.Pointer(p, false, true);
            Frame();
        }

        static void Swipe(Vector2 p1, Vector2 p2)
        {
            Input.Pointer(p1, true, false);
            Frame();
            for (int i = 1; i <= 5; i++)
            {
                Input.Pointer(Vector2.Lerp(p1, p2, i / 5f), false, false);
                Frame();
            }
            Input.Pointer(p2, false, true);
            Frame();
        }

        static void Key(KeyCode key)
        {
            Frame();
            Input.KeyUp(key);
            Frame();
        }

        // ---- call <path> <Component>.<Method> [args]; a Vector2/3/4 argument is written x,y / x,y,z / x,y,z,w ----
        static void Call(List<string> a, TextWriter o)
        {
            if (a.Count < 3 || !a[2].Contains(".")) { o.WriteLine("usage: call <path> <Component>.<Method> [args]"); return; }
            GameObject go = Find(a[1]);
            if (go == null) { o.WriteLine("no object " + a[1]); return; }
            int dot = a[2].LastIndexOf('.');
            string typeName = a[2].Substring(0, dot), methodName = a[2].Substring(dot + 1);
            object target = typeName == "GameObject" ? go : FindComponent(go, typeName);
            if (target == null) { o.WriteLine("no component " + typeName + " on " + a[1]); return; }
            string[] args = a.GetRange(3, a.Count - 3).ToArray();
            object[] values = null;
            MethodInfo method = null;
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                object[] v = Convert(m.GetParameters(), args);
                if (v != null && (method == null || m.GetParameters().Length == args.Length)) { method = m; values = v; }
            }
            if (method == null) { o.WriteLine("no method " + typeName + "." + methodName + " taking " + args.Length + " argument(s)"); return; }
            Engine.Guard(() => method.Invoke(method.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, values, CultureInfo.InvariantCulture), null);
            Frame();
        }

        static Component FindComponent(GameObject go, string typeName)
        {
            foreach (Component c in go.GetComponents<Component>())
                if (c.GetType().Name == typeName || c.GetType().FullName == typeName) return c;
            foreach (Component c in go.GetComponents<Component>())
                for (Type t = c.GetType().BaseType; t != null; t = t.BaseType)
                    if (t.Name == typeName || t.FullName == typeName) return c;
            return null;
        }

        static object[] Convert(ParameterInfo[] ps, string[] args)
        {
            if (args.Length > ps.Length) return null;
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                if (i >= args.Length)
                {
                    if (!ps[i].HasDefaultValue) return null;
                    object d = ps[i].DefaultValue;
                    values[i] = d != null && t.IsEnum ? Enum.ToObject(t, d) : d;
                    continue;
                }
                string s = args[i];
                try
                {
                    if (t == typeof(string)) values[i] = s;
                    else if (t.IsEnum) values[i] = Enum.Parse(t, s, true);
                    else if (t == typeof(bool)) values[i] = s == "1" || (s != "0" && bool.Parse(s));
                    else if (t.IsPrimitive || t == typeof(decimal)) values[i] = System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                    else if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4))
                        values[i] = Activator.CreateInstance(t, Array.ConvertAll(s.Split(','), x => (object)float.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture)));
                    else return null;
                }
                catch (Exception) { return null; }
            }
            return values;
        }
    }

    /// <summary>The registry of live objects, their lifecycle messages and the frame's phases.</summary>
    internal static class Engine
    {
        internal const int DontDestroyHandle = -1;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<GameObject> pendingList = new List<GameObject>();
        static int pendingDepth, assetDepth;
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool InFrame, PastEndOfFrame, quitDone;

        // ---- registry ----
        internal static void Register(GameObject go)
        {
            if (assetDepth > 0) { go.isAsset = true; return; }
            objects.Add(go);
            go.sceneHandle = SceneManager.ActiveHandle;
            if (pendingDepth > 0) { go.pending = true; pendingList.Add(go); }
        }

        internal static void ComponentAdded(Component c, bool fresh)
        {
            if (fresh) c.OnAdded();
            GameObject go = c.gameObject;
            if (go.isAsset) return;
            switch (c)
            {
                case MonoBehaviour mb:
                    behaviours.Add(mb);
                    if (!go.pending && go.activeInHierarchy) Activate(mb);
                    break;
                case Collider2D c2: Physics2D.world.colliders.Add(c2); break;
                case Collider c3: Physics.world.colliders.Add(c3); break;
                case Camera cam: cameras.Add(cam); break;
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go;
        }

        internal static List<GameObject> Roots(int? sceneHandle)
        {
            var l = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && go.transform.parent == null && (sceneHandle == null || go.sceneHandle == sceneHandle)) l.Add(go);
            return l;
        }

        internal static Scene SceneOf(GameObject go) => SceneManager.FromHandle(go.isAsset ? 0 : go.transform.root.gameObject.sceneHandle);

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject FindPath(string path, bool activeOnly)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            var roots = new List<Transform>();
            foreach (GameObject go in Roots(null)) roots.Add(go.transform);
            return Match(roots, parts, 0, activeOnly);
        }

        static GameObject Match(List<Transform> candidates, string[] parts, int i, bool activeOnly)
        {
            for (int pass = 0; pass < 2; pass++)
                foreach (Transform t in candidates)
                {
                    GameObject go = t.gameObject;
                    if (go.destroyed || go.name != parts[i] || go.activeInHierarchy != (pass == 0)) continue;
                    if (activeOnly && !go.activeInHierarchy) continue;
                    if (i == parts.Length - 1) return go;
                    GameObject r = Match(t.children, parts, i + 1, activeOnly);
                    if (r != null) return r;
                }
            return null;
        }

        // ---- building scenes and assets: no messages until the builder is done ----
        internal static void BeginPending() => pendingDepth++;
        internal static void EndPending()
        {
            if (--pendingDepth > 0) return;
            GameObject[] list = pendingList.ToArray();
            pendingList.Clear();
            foreach (GameObject go in list) go.pending = false;
            foreach (GameObject go in list)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Activate(mb);
        }
        internal static void BeginAsset() => assetDepth++;
        internal static void EndAsset() => assetDepth--;

        // ---- lifecycle ----
        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                SendMessage(mb, "Awake", null, false);
            }
            if (mb.enabledFlag && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                SendMessage(mb, "OnEnable", null, false);
            }
        }

        static void Activate(GameObject go)
        {
            if (go.pending || go.isAsset || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Activate(mb);
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enableCalled)
                {
                    mb.enableCalled = false;
                    SendMessage(mb, "OnDisable", null, false);
                }
            Coroutines.StopOwnedBy(go);
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || go == null || go.isAsset || go.pending) return;
            if (mb.enabledFlag && mb.awoken && !mb.enableCalled && go.activeInHierarchy)
            {
                mb.enableCalled = true;
                SendMessage(mb, "OnEnable", null, false);
            }
            else if (!mb.enabledFlag && mb.enableCalled)
            {
                mb.enableCalled = false;
                SendMessage(mb, "OnDisable", null, false);
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o, float t)
        {
            if (t > 0) timedDestroy.Add(new KeyValuePair<Object, double>(o, Time.timeAsDouble + t));
            else if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        static void ProcessDestroys()
        {
            for (int i = timedDestroy.Count - 1; i >= 0; i--)
                if (timedDestroy[i].Value <= Time.timeAsDouble)
                {
                    QueueDestroy(timedDestroy[i].Key, 0);
                    timedDestroy.RemoveAt(i);
                }
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    if (go.activeInHierarchy && !go.isAsset) Deactivate(go);
                    SendDestroy(go);
                    MarkDestroyed(go);
                    Transform p = go.transform.parent;
                    if (p != null) p.children.Remove(go.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.enableCalled) { mb.enableCalled = false; SendMessage(mb, "OnDisable", null, false); }
                        if (mb.awoken) SendMessage(mb, "OnDestroy", null, false);
                        Coroutines.Stop(mb, x => true);
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) SendMessage(mb, "OnDestroy", null, false);
            foreach (Transform child in go.transform.children.ToArray()) SendDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            Coroutines.StopOwnedBy(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- messages ----
        /// <summary>Calls the named message method (any access, declared on the object's own class chain); returns its result.</summary>
        internal static object SendMessage(object target, string name, object arg, bool hasArg)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, name), out MethodInfo m))
            {
                m = null;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                    foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1) { m = x; break; }
                messages[(type, name)] = m;
            }
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { hasArg ? arg : null };
            object result = null;
            Guard(() => { result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }, target as Object);
            return result;
        }

        internal static void Broadcast(string name, object arg = null, bool hasArg = false)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.pending) SendMessage(mb, name, arg, hasArg);
        }

        /// <summary>Runs game code; an exception is printed (with the first game frame) and the loop goes on.</summary>
        internal static bool Guard(Action a, Object context)
        {
            try { a(); return true; }
            catch (Exception e) { Report(e); return false; }
        }

        internal static bool Check(Func<bool> f)
        {
            try { return f(); }
            catch (Exception e) { Report(e); return false; }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Here an exception from game code is written straight to standard output and does not
            // pass through the Debug logger. In Unity such an exception is logged as an error and
            // reaches Application.logMessageReceived handlers.
            Console.Out.WriteLine("Exception: " + e.Message);
            string frame = FirstGameFrame(e);
            if (frame != null) Console.Out.WriteLine("  at " + frame);
        }

        static string FirstGameFrame(Exception e)
        {
            StackFrame[] frames = new StackTrace(e, true).GetFrames();
            if (frames == null) return null;
            StackFrame pick = null;
            foreach (StackFrame f in frames)
            {
                MethodBase m = f.GetMethod();
                if (m == null || m.DeclaringType == null) continue;
                string asm = m.DeclaringType.Assembly.GetName().Name;
                if (asm == "UnityEngine" || asm.StartsWith("System") || asm.StartsWith("Microsoft") || asm.StartsWith("Newtonsoft")) continue;
                pick = f;
                break;
            }
            if (pick == null && frames.Length > 0) pick = frames[0];
            MethodBase mb = pick?.GetMethod();
            if (mb == null) return null;
            string s = (mb.DeclaringType != null ? mb.DeclaringType.FullName + "." : "") + mb.Name;
            if (pick.GetFileName() != null) s += " (" + Path.GetFileName(pick.GetFileName()) + ":" + pick.GetFileLineNumber() + ")";
            return s;
        }

        // ---- the frame ----
        internal static void Frame()
        {
            if (InFrame) return;
            InFrame = true;
            PastEndOfFrame = false;
            try
            {
                Time.Advance();
                objects.RemoveAll(g => g.destroyed);
                SceneManager.ProcessLoads();
                behaviours.RemoveAll(b => b.destroyed);
                RunStarts();
                // FixedUpdate runs exactly once per frame here whenever timeScale is above zero.
                // Unity runs it zero or more times per frame, as many as Time.fixedDeltaTime steps
                // fit into the elapsed game time.
                if (Time.timeScale > 0) Each("FixedUpdate");
                Physics2D.world.Step();
                Physics.world.Step();
                RunStarts();
                Each("Update");
                Coroutines.Run(false);
                Each("LateUpdate");
                ProcessDestroys();
                PastEndOfFrame = true;
                Coroutines.Run(true);
                ProcessDestroys();
            }
            finally
            {
                Input.EndFrame();
                InFrame = false;
            }
            if (EngineLoop.QuitRequested) ProcessQuit();
            PlayerPrefs.Flush();
        }

        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.enableCalled || mb.destroyed) continue;
                    mb.started = true;
                    any = true;
                    if (SendMessage(mb, "Start", null, false) is System.Collections.IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
                }
                if (!any) return;
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.enableCalled && !mb.destroyed) SendMessage(mb, message, null, false);
        }

        /// <summary>Quitting: OnApplicationQuit to every active behaviour, then every object is destroyed (OnDisable, OnDestroy).</summary>
        internal static void ProcessQuit()
        {
            if (quitDone || InFrame) return;
            quitDone = true;
            Broadcast("OnApplicationQuit");
            foreach (GameObject go in Roots(null)) DestroyNow(go);
            destroyQueue.Clear();
            timedDestroy.Clear();
            Coroutines.Clear();
            PlayerPrefs.Flush();
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            cameras.Clear();
            pendingList.Clear();
            pendingDepth = assetDepth = 0;
            destroyQueue.Clear();
            timedDestroy.Clear();
            Coroutines.Clear();
            Physics2D.world.Clear();
            Physics.world.Clear();
            SceneManager.ResetState();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            Debug.unityLogger.logEnabled = true;
            InFrame = PastEndOfFrame = quitDone = false;
            PlayerPrefs.Reload();
        }
    }
}
