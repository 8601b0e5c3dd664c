// Part of the Unity engine stand-in: PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Ints, floats and strings by key. Changes are written to the file by Save() and, as a batch,
    /// at the end of every frame and typed command, before EngineLoop.Reset reloads, on quit and at
    /// process exit (a file write per Set* is far too slow for saves of hundreds of keys).
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string dirtyPath;

        static PlayerPrefs() => AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return data;
                JObject root = JObject.Parse(File.ReadAllText(FilePath));
                foreach (var p in (JObject)root["int"] ?? new JObject()) data[p.Key] = (int)p.Value;
                foreach (var p in (JObject)root["float"] ?? new JObject()) data[p.Key] = (float)p.Value;
                foreach (var p in (JObject)root["string"] ?? new JObject()) data[p.Key] = (string)p.Value;
                return data;
            }
        }

        static void Changed() { if (dirtyPath == null) dirtyPath = FilePath; }

        internal static void Flush()
        {
            if (dirtyPath == null || data == null) return;
            string path = dirtyPath;
            dirtyPath = null;
            using (var w = new JsonTextWriter(new StreamWriter(path)) { Formatting = Formatting.Indented })
            {
                w.WriteStartObject();
                foreach (string section in new[] { "int", "float", "string" })
                {
                    w.WritePropertyName(section);
                    w.WriteStartObject();
                    foreach (var kv in data)
                        if (section == (kv.Value is int ? "int" : kv.Value is float ? "float" : "string"))
                        {
                            w.WritePropertyName(kv.Key);
                            w.WriteValue(kv.Value);
                        }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
        }

        internal static void Reload() { Flush(); data = null; }

        public static void Save() { Changed(); Flush(); }

        public static void SetInt(string key, int value) { Data[key] = value; Changed(); }
        public static void SetFloat(string key, float value) { Data[key] = value; Changed(); }
        public static void SetString(string key, string value) { Data[key] = value ?? ""; Changed(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Changed(); }
    }
}
