// Stand-in for the game engine's PlayerPrefs: kept in a JSON file (PlayerPrefs.path); only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p != "" ? p : "playerprefs.json";
        static Store store;

        // Where the values are kept; setting it loads them again from there.
        public static string path
        {
            get => file;
            set
            {
                file = value;
                store = null;
            }
        }

        static Store Values => store ??= File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();

        public static bool HasKey(string key) => Values.ints.ContainsKey(key) || Values.floats.ContainsKey(key) || Values.strings.ContainsKey(key);

        public static int GetInt(string key) => Values.ints.TryGetValue(key, out int v) ? v : 0;
        public static float GetFloat(string key) => Values.floats.TryGetValue(key, out float v) ? v : 0;
        public static string GetString(string key) => Values.strings.TryGetValue(key, out string v) ? v : "";

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Values.ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Values.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Values.strings[key] = value;
            Save();
        }

        // A key holds one type of value, as in the engine.
        static void Remove(string key)
        {
            Values.ints.Remove(key);
            Values.floats.Remove(key);
            Values.strings.Remove(key);
        }

        /// <summary>
        /// Every Set writes the whole file at once here; Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }
    }
}
