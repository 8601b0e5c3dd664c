// Fills the inspector references a scene builder left unset with blank placeholder objects, the way
// a scene file always holds some object there, so the game's code finds something to talk to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Placeholders
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// For every game component under root (inactive ones too), every inspector field (public, or
    /// [SerializeField]; not [HideInInspector], not [NonSerialized]) that holds a null engine object
    /// gets a blank one: GameObject/Transform/component fields a new object named after the field
    /// (holding that component) under root's hidden, inactive child "_placeholders" (so they never
    /// run Awake/Update and never show); a component field whose type (other than Transform) the
    /// same object already carries gets that component; Sprite/AudioClip/... fields a blank asset.
    /// ScriptableObject fields are left null (data assets the code loads itself).
    /// Null arrays and lists become empty; null [Serializable] class fields (and UnityEvents) get
    /// a new instance and are filled the same way, as the engine's serializer does.
    /// skip: field names ("field" or "Type.field") to leave alone.
    /// </summary>
    public static void Fill(GameObject root, params string[] skip)
    {
        HashSet<string> skipSet = new HashSet<string>(skip ?? new string[0]);
        Transform holder = root.transform.Find("_placeholders");
        Func<Transform> getHolder = () =>
        {
            if (holder == null)
            {
                GameObject h = new GameObject("_placeholders");
                h.SetActive(false);
                h.transform.SetParent(root.transform, false);
                holder = h.transform;
            }
            return holder;
        };
        Assembly engine = typeof(Component).Assembly;
        HashSet<MonoBehaviour> done = new HashSet<MonoBehaviour>();
        // Round 0 fills the scene's own components; rounds 1-2 the placeholders just made, so a
        // placeholder component has its own references too (bounded: references may form cycles).
        for (int round = 0; round < 3; round++)
        {
            List<MonoBehaviour> targets = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb == null || mb.GetType().Assembly == engine || done.Contains(mb)) continue;
                bool placeholder = holder != null && mb.transform.IsChildOf(holder);
                if (placeholder != (round > 0)) continue;
                targets.Add(mb);
            }
            foreach (MonoBehaviour mb in targets)
            {
                done.Add(mb);
                FillObject(mb, mb.GetType(), mb.gameObject, skipSet, getHolder, 0);
            }
        }
    }

    static void FillObject(object target, Type type, GameObject owner, HashSet<string> skip, Func<Transform> holder, int depth)
    {
        if (depth > 6) return;
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.GetCustomAttribute<HideInInspector>() != null) continue;
                if (skip.Contains(f.Name) || skip.Contains(t.Name + "." + f.Name)) continue;
                object value = f.GetValue(target);
                Type ft = f.FieldType;
                if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
                {
                    if (IsNull(value))
                    {
                        UnityEngine.Object made = Make(ft, f.Name, owner, holder);
                        if (made != null) f.SetValue(target, made);
                    }
                }
                else if (ft.IsArray && ft.GetArrayRank() == 1)
                {
                    if (value == null)
                    {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (IsSerializableClass(ft.GetElementType()))
                    {
                        foreach (object e in (Array)value)
                        {
                            if (e != null) FillObject(e, e.GetType(), owner, skip, holder, depth + 1);
                        }
                    }
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (value == null)
                    {
                        f.SetValue(target, Activator.CreateInstance(ft));
                    }
                    else if (IsSerializableClass(ft.GetGenericArguments()[0]))
                    {
                        foreach (object e in (IList)value)
                        {
                            if (e != null) FillObject(e, e.GetType(), owner, skip, holder, depth + 1);
                        }
                    }
                }
                else if (IsSerializableClass(ft) || IsUnityEvent(ft))
                {
                    if (value == null)
                    {
                        if (ft.GetConstructor(Type.EmptyTypes) == null) continue;
                        value = Activator.CreateInstance(ft);
                        f.SetValue(target, value);
                    }
                    if (!IsUnityEvent(ft)) FillObject(value, value.GetType(), owner, skip, holder, depth + 1);
                }
            }
        }
    }

    static bool IsNull(object value)
    {
        return value == null || (value is UnityEngine.Object o && o == null);
    }

    static bool IsUnityEvent(Type t)
    {
        return t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent");
    }

    static bool IsSerializableClass(Type t)
    {
        return t.IsClass && !t.IsAbstract && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(UnityEngine.Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t)
            && (t.Namespace == null || !t.Namespace.StartsWith("System"));
    }

    static UnityEngine.Object Make(Type ft, string name, GameObject owner, Func<Transform> holder)
    {
        if (typeof(ScriptableObject).IsAssignableFrom(ft)) return null;
        if (ft == typeof(GameObject))
        {
            return Build.Obj(name, holder());
        }
        if (ft == typeof(Transform))
        {
            return Build.Obj(name, holder()).transform;
        }
        if (typeof(Component).IsAssignableFrom(ft))
        {
            if (ft.IsAbstract || ft == typeof(Component)) return null;
            if (!typeof(Transform).IsAssignableFrom(ft))
            {
                Component own = owner.GetComponent(ft);
                if (own != null) return own;
            }
            GameObject go = Build.Obj(name, holder());
            Component c = go.GetComponent(ft);
            return c != null ? c : go.AddComponent(ft);
        }
        return Build.Asset(ft, name);
    }
}
