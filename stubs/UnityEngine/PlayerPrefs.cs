// Stands in for UnityEngine.PlayerPrefs: one JSON file, PlayerPrefs.json, in Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // Ints are kept as long, floats as double, as JSON reads them back.
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                    Load();
                return prefs;
            }
        }

        internal static void Load()
        {
            prefs = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                : new Dictionary<string, object>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, (long)value); }

        public static float GetFloat(string key, float defaultValue = 0f) { object v; return Prefs.TryGetValue(key, out v) && v is double ? (float)(double)v : defaultValue; }

        public static void SetFloat(string key, float value) { Set(key, (double)value); }

        public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

        public static void SetString(string key, string value) { Set(key, value); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }
    }
}
