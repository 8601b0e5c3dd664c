// Part of the Unity engine stand-in: Object (null semantics, Instantiate, Destroy, Find) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static void print(object message) => Debug.Log(message);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneHandle = Engine.DontDestroyHandle;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Engine.FindAll(type, includeInactive)) return o;
            return null;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Create(typeof(T), true);

        // Awake and OnEnable run at once for a new instance; after loading for a loaded asset.
        internal static ScriptableObject Create(Type type, bool messages)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            if (messages) so.SendCreated();
            return so;
        }
        internal void SendCreated()
        {
            Engine.SendMessage(this, "Awake", null, false);
            Engine.SendMessage(this, "OnEnable", null, false);
        }
    }

    /// <summary>
    /// Instantiate: copies an object tree, its components and their serialized fields (public or
    /// [SerializeField], not [NonSerialized], of a type the engine serializes) as the engine does;
    /// references to objects inside the copied tree point at the copies, others stay.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool pose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.SendCreated();
                return copy;
            }
            GameObject root;
            Engine.BeginPending();
            try
            {
                var pairs = new List<KeyValuePair<Component, Component>>();
                root = CopyTree(srcRoot, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                root.name = srcRoot.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (pose) { root.transform.position = position; root.transform.rotation = rotation; }
            }
            finally { Engine.EndPending(); }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeFlag = src.activeFlag;
            if (src.transform is RectTransform) go.AddComponentInternal(typeof(RectTransform), false);
            Transform st = src.transform, dt = go.transform;
            dt.CopyLocalFrom(st);
            map[src] = go;
            map[st] = dt;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component d = go.AddComponentInternal(c.GetType(), false);
                if (c is Behaviour b) ((Behaviour)d).enabledFlag = b.enabledFlag;
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in st.children.ToArray())
            {
                GameObject cc = CopyTree(child.gameObject, map, pairs);
                cc.transform.AttachRaw(dt);
            }
            return go;
        }

        static readonly HashSet<Type> Bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform) };

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !Bases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        /// <summary>A field the engine's serializer keeps (also used by Resources for JSON data).</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract && !t.IsSealed || t.IsInterface) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null reference-type field stays null in the copy. Unity's serializer cannot store
            // null for a plain serializable class, so in Unity the clone gets a new default
            // instance in that field instead.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsValueType)
            {
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyAllFields(v, box, map);
                return box;
            }
            // This map means two fields that share one plain object in the original also share a
            // single copy in the clone, and it ends cycles. Unity serializes such objects inline,
            // so in Unity each field of the clone gets its own separate copy.
            if (map.TryGetValue(v, out object done)) return done;
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }

        static void CopyAllFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in src.GetType().GetFields(Fields))
                f.SetValue(dst, IsSerialized(f) ? CopyValue(f.GetValue(src), map) : f.GetValue(src));
        }
    }
}
