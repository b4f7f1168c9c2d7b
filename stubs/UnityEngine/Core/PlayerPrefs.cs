// Stand-in for UnityEngine's PlayerPrefs (Unity engine): int / float / string values kept in
// <persistentDataPath>/PlayerPrefs.json, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store s_Store;
        private static string s_LoadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                string path = FilePath;
                if (s_Store == null || s_LoadedFrom != path)
                {
                    s_LoadedFrom = path;
                    s_Store = null;
                    if (File.Exists(path))
                    {
                        try
                        {
                            s_Store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs file could not be read: " + e.Message);
                        }
                    }
                    s_Store = s_Store ?? new Store();
                }
                return s_Store;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
            // This stub writes the whole file after every change, while Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value ?? "";
            Save();
        }

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
            s_LoadedFrom = FilePath;
            Save();
        }

        public static void Save()
        {
            Store d = Data;
            File.WriteAllText(s_LoadedFrom, JsonConvert.SerializeObject(d, Formatting.Indented));
        }

        internal static void Forget()
        {
            s_Store = null;
            s_LoadedFrom = null;
        }

        private static void Remove(string key)
        {
            Store d = Data;
            d.ints.Remove(key);
            d.floats.Remove(key);
            d.strings.Remove(key);
        }
    }
}
