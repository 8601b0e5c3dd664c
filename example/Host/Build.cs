// Small helpers the scene builders use to make objects with components, as a scene file would hold them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// A new object named name with the given components. With a parent it becomes that parent's
    /// child; without one it is a scene root and starts INACTIVE: wire its fields, then call
    /// SetActive(true) (a scene file sets every field before any Awake runs).
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        else
        {
            go.SetActive(false);
        }
        foreach (Type t in components)
        {
            if (go.GetComponent(t) == null)
            {
                go.AddComponent(t);
            }
        }
        return go;
    }

    /// <summary>A new child object named name under parent holding a T (returned).</summary>
    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Add<T>(parent.transform, name);
    }

    public static T Add<T>(Transform parent, string name) where T : Component
    {
        GameObject go = Obj(name, parent);
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    /// <summary>A child with a Text showing text.</summary>
    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    /// <summary>A child with an Image (sprite: a blank one named after the object when null).</summary>
    public static Image Image(string name, Transform parent, Sprite sprite = null, float fill = 1f)
    {
        Image img = Add<Image>(parent, name);
        img.sprite = sprite != null ? sprite : Sprite(name);
        img.fillAmount = fill;
        return img;
    }

    /// <summary>A child with an Image and a Button calling onClick; an optional label Text child "Label".</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        GameObject go = Obj(name, parent);
        Image img = go.AddComponent<Image>();
        img.sprite = Sprite(name);
        Button b = go.AddComponent<Button>();
        b.targetGraphic = img;
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Text("Label", go.transform, label);
        }
        return b;
    }

    /// <summary>An EventTrigger entry on go (added when missing) calling action for type.</summary>
    public static EventTrigger Trigger(GameObject go, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        EventTrigger et = go.GetComponent<EventTrigger>();
        if (et == null)
        {
            et = go.AddComponent<EventTrigger>();
        }
        EventTrigger.Entry e = new EventTrigger.Entry();
        e.eventID = type;
        e.callback.AddListener(action);
        et.triggers.Add(e);
        return et;
    }

    /// <summary>A hidden (inactive) child "_prefabs" of root: objects under it act as prefab assets for Instantiate.</summary>
    public static Transform PrefabHolder(GameObject root)
    {
        Transform t = root.transform.Find("_prefabs");
        if (t == null)
        {
            GameObject go = Obj("_prefabs", root.transform);
            go.SetActive(false);
            t = go.transform;
        }
        return t;
    }

    /// <summary>A blank Sprite named name.</summary>
    public static Sprite Sprite(string name)
    {
        return (Sprite)Asset(typeof(Sprite), name);
    }

    /// <summary>One blank clip per ScrSoundController.NameClip, in its order (the sound controller's clips).</summary>
    public static AudioClip[] SoundClips()
    {
        string[] names = Enum.GetNames(typeof(ScrSoundController.NameClip));
        AudioClip[] clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            clips[i] = (AudioClip)Asset(typeof(AudioClip), names[i]);
        }
        return clips;
    }

    /// <summary>A blank asset object (Sprite, AudioClip, ...) of type t named name, or null when it cannot be made.</summary>
    public static UnityEngine.Object Asset(Type t, string name)
    {
        if (t.IsAbstract) return null;
        ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (c == null) return null;
        UnityEngine.Object o = (UnityEngine.Object)c.Invoke(null);
        o.name = name;
        return o;
    }
}
