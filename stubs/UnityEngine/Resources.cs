// Part of the Unity engine stand-in: Resources.Load of registered prefabs and of ScriptableObjects from JSON data files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>Registers the builder of the prefab at path; it runs once, on first Load, making an
        /// inert asset (no messages, not in any scene) that Instantiate copies.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabs[path] = build;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A registered prefab (GameObject, or a component on it), or a ScriptableObject of that
        /// type filled from Resources/&lt;path&gt;.json; null when there is none. Results are cached per path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                if (!cache.TryGetValue(path, out Object asset) || asset == null)
                {
                    Engine.BeginAsset();
                    try { asset = build(); }
                    finally { Engine.EndAsset(); }
                    cache[path] = asset;
                }
                var go = (GameObject)asset;
                if (go == null || systemTypeInstance.IsInstanceOfType(go)) return go;
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract) return null;
            if (cache.TryGetValue(path, out Object cached) && systemTypeInstance.IsInstanceOfType(cached)) return cached;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            ScriptableObject so = ScriptableObject.Create(systemTypeInstance, false);
            so.name = Path.GetFileName(path);
            JsonConvert.PopulateObject(File.ReadAllText(file), so, Settings);
            so.SendCreated();
            cache[path] = so;
            return so;
        }

        internal static void ClearCache()
        {
            cache.Clear();
            Sprite.ClearNamed();
        }

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new SpriteConverter() }
        };

        /// <summary>The fields the engine serializes (public or [SerializeField]); no properties.</summary>
        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Cloner.IsSerialized(f)) list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>A sprite is written as its name and read as the blank sprite of that name.</summary>
        sealed class SpriteConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(Sprite);
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
                => reader.TokenType == JsonToken.String ? Sprite.Named((string)reader.Value) : null;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((Sprite)value)?.name);
        }
    }
}
