// Stand-in for the Unity engine (core): PlayerPrefs kept in PlayerPrefs.json under env UNITY_DATA, written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> values;
        static string file;

        static Dictionary<string, JToken> Values
        {
            get
            {
                string f = Path.Combine(Application.DataRoot, "PlayerPrefs.json");
                if (values != null && f == file) return values;
                file = f;
                values = new Dictionary<string, JToken>();
                if (File.Exists(f))
                    foreach (var p in JObject.Parse(File.ReadAllText(f))) values[p.Key] = p.Value;
                return values;
            }
        }

        /// <summary>
        /// Each change here writes the file at once, unlike Unity, which keeps preferences in
        /// memory and writes them to disk on quit or when Save is called.
        /// </summary>
        static void Set(string key, JToken v) { Values[key] = v; Save(); }
        static JToken Get(string key, JTokenType type) => Values.TryGetValue(key, out JToken v) && v.Type == type ? v : null;

        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
        public static void SetInt(string key, int value) => Set(key, new JValue((long)value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, JTokenType.String) is JToken v ? (string)v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, JTokenType.Integer) is JToken v ? (int)v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, JTokenType.Float) is JToken v ? (float)v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var o = new JObject();
            foreach (var p in Values) o[p.Key] = p.Value;
            File.WriteAllText(file, o.ToString());
        }
    }
}
