// Stand-in for the Unity engine API (UnityEngine): PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, string[]> _values;   // key -> [type, value]
        static string _file;

        static Dictionary<string, string[]> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, FileName);
                if (_values == null || _file != file)
                {
                    _file = file;
                    _values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? new Dictionary<string, string[]>() : new Dictionary<string, string[]>();
                }
                return _values;
            }
        }
        internal static void ResetAll() { _values = null; _file = null; }
        /// <summary>
        /// Every Set rewrites the whole file at once; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, string type, string value) { Values[key] = new[] { type, value }; Save(); }
        static string Get(string key, string type) => Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            var v = Values;
            File.WriteAllText(_file, JsonSerializer.Serialize(v));
        }
    }
}
