/*
 * The game's saves: each key is kept in PlayerPrefs, and an index of the keys with their kind
 * (int, float, string) is kept beside them, so value can hand the whole save out as one JSON
 * string (the cloud save) and take one back. Bools are kept as ints and colours as "r,g,b,a".
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace ZalsaZa.DataManager
{
    public static class DataManager
    {
        /// <summary>
        /// PlayerPrefs key that holds the JSON index, a map from each saved key to its kind ("int",
        /// "float" or "string").
        /// </summary>
        const string indexKey = "DataManager_Index";
        const string intType = "int", floatType = "float", stringType = "string";

        /// <summary>
        /// Raw JSON the cached index was parsed from. It starts null, so the first read always
        /// parses, even when no index is stored yet and the raw string is "".
        /// </summary>
        static string indexRaw;
        static Dictionary<string, string> index = new Dictionary<string, string>();

        #region Index
        static Dictionary<string, string> Index
        {
            get
            {
                // Re-read only when PlayerPrefs holds another index than the cached one (another
                // save folder, DeleteAll, a restored cloud save).
                string raw = PlayerPrefs.GetString(indexKey, "");
                // After DeleteAll, including the one in the value setter, the stored raw string is
                // "" again, so the stale cache is dropped here before the next key is recorded.
                if (raw != indexRaw)
                {
                    indexRaw = raw;
                    index = raw == "" ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(raw);
                }
                return index;
            }
        }
        /// <summary>
        /// Writes the index only when the key is new or its kind changed. Storing a key as int and
        /// later as string leaves it recorded as string.
        /// </summary>
        static void AddIndex(string _key, string _type)
        {
            string type;
            if (Index.TryGetValue(_key, out type) && type == _type)
                return;
            // Writes through the field that the Index call above has just refreshed, and stores
            // the cache and its raw form together so the getter does not parse it again.
            index[_key] = _type;
            indexRaw = JsonConvert.SerializeObject(index);
            PlayerPrefs.SetString(indexKey, indexRaw);
        }
        #endregion

        /// <summary>
        /// Readers never touch the index, so reading a missing key returns the default and adds
        /// nothing to the save.
        /// </summary>
        public static int GetInt(string _key, int _default = 0)
        {
            return PlayerPrefs.GetInt(_key, _default);
        }
        public static void SetInt(string _key, int _value)
        {
            AddIndex(_key, intType);
            PlayerPrefs.SetInt(_key, _value);
        }
        public static float GetFloat(string _key, float _default = 0)
        {
            return PlayerPrefs.GetFloat(_key, _default);
        }
        public static void SetFloat(string _key, float _value)
        {
            AddIndex(_key, floatType);
            PlayerPrefs.SetFloat(_key, _value);
        }
        public static string GetString(string _key, string _default = "")
        {
            return PlayerPrefs.GetString(_key, _default);
        }
        public static void SetString(string _key, string _value)
        {
            AddIndex(_key, stringType);
            PlayerPrefs.SetString(_key, _value);
        }
        /// <summary>
        /// Any stored int other than 1 reads as false.
        /// </summary>
        public static bool GetBool(string _key, bool _default = false)
        {
            return PlayerPrefs.GetInt(_key, _default ? 1 : 0) == 1;
        }
        public static void SetBool(string _key, bool _value)
        {
            SetInt(_key, _value ? 1 : 0);
        }
        public static Color GetColor(string _key, Color _default)
        {
            // A missing key gives "", which splits into one part, so the default is returned.
            // Parts are parsed with the invariant culture, so the separator is always ','.
            string[] parts = GetString(_key, "").Split(',');
            if (parts.Length != 4)
                return _default;
            return new Color(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture),
                float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
        }
        public static void DeleteAll()
        {
            // This also removes the index, so the cache resets on its next read.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The whole save as one string: {"int":{key:value..},"float":{..},"string":{..}}.
        /// Setting it replaces every saved key with the ones it holds.
        /// </summary>
        public static string value
        {
            get
            {
                var all = new Dictionary<string, Dictionary<string, object>>
                {
                    { intType, new Dictionary<string, object>() },
                    { floatType, new Dictionary<string, object>() },
                    { stringType, new Dictionary<string, object>() }
                };
                // Only keys recorded through the setters appear in the export. A recorded key
                // whose PlayerPrefs entry is gone is skipped.
                foreach (var key in Index)
                {
                    if (!PlayerPrefs.HasKey(key.Key))
                        continue;
                    switch (key.Value)
                    {
                        case intType: all[intType][key.Key] = PlayerPrefs.GetInt(key.Key); break;
                        case floatType: all[floatType][key.Key] = PlayerPrefs.GetFloat(key.Key); break;
                        // An unknown kind is exported as a string.
                        default: all[stringType][key.Key] = PlayerPrefs.GetString(key.Key); break;
                    }
                }
                return JsonConvert.SerializeObject(all);
            }
            set
            {
                // Here value is the setter's incoming JSON, not this property. Each value is read
                // as text and parsed below with the invariant culture.
                var all = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(value);
                // Clears everything first, so keys absent from the JSON are lost. The Set calls
                // below rebuild the index.
                PlayerPrefs.DeleteAll();
                Dictionary<string, string> list;
                // A missing group is skipped. A key listed in several groups ends with the kind of
                // the last group written, in the order int, float, string.
                if (all.TryGetValue(intType, out list))
                    foreach (var key in list) SetInt(key.Key, int.Parse(key.Value, CultureInfo.InvariantCulture));
                if (all.TryGetValue(floatType, out list))
                    foreach (var key in list) SetFloat(key.Key, float.Parse(key.Value, CultureInfo.InvariantCulture));
                if (all.TryGetValue(stringType, out list))
                    foreach (var key in list) SetString(key.Key, key.Value);
                PlayerPrefs.Save();
            }
        }
    }
}
