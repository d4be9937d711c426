// Stand-in for the engine's PlayerPrefs: typed key/value pairs kept in PlayerPrefs.json under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Data;
        static string s_Path;

        static Dictionary<string, string> Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Data == null || s_Path != path)
                {
                    s_Path = path;
                    s_Data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return s_Data;
            }
        }

        // Values are stored with a type letter: i, f or s.
        static void Set(string key, char type, string v) { Data[key] = type + v; Save(); }
        static string Get(string key, char type) { return Data.TryGetValue(key, out var v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null; }

        /// <summary>
        /// Every setter rewrites the whole file through Set and Save, while the engine keeps
        /// changes in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save()
        {
            var d = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
            File.WriteAllText(s_Path, JsonSerializer.Serialize(d));
        }
    }
}
