// Stand-in for Unity's PlayerPrefs: int/float/string preferences kept in memory and written to <DataPath>/PlayerPrefs.json on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };
        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }

        // Re-reads the file (EngineHost.Reset calls this between runs).
        public static void ReloadFromDisk() { Reload(); }

        internal static void Reload()
        {
            lock (gate)
            {
                string path = FilePath;
                Store s = null;
                if (File.Exists(path))
                {
                    try { s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), jsonOptions); }
                    catch (JsonException) { s = null; }
                }
                store = s ?? new Store();
                if (store.ints == null) store.ints = new Dictionary<string, int>();
                if (store.floats == null) store.floats = new Dictionary<string, float>();
                if (store.strings == null) store.strings = new Dictionary<string, string>();
                loadedFrom = path;
            }
        }

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath) Reload();
                return store;
            }
        }

        static void Write()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Data, jsonOptions));
        }

        static void RemoveEverywhere(Store s, string key)
        {
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (gate)
            {
                Store s = Data;
                RemoveEverywhere(s, key);
                s.ints[key] = value;
                // Unlike Unity, which keeps changes in memory until Save or application quit,
                // every setter and DeleteKey or DeleteAll here rewrites the whole file at once, so
                // a crash never loses a change, and Save only writes the same contents again.
                Write();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (gate)
            {
                Store s = Data;
                RemoveEverywhere(s, key);
                s.floats[key] = value;
                Write();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Store s = Data;
                RemoveEverywhere(s, key);
                s.strings[key] = value ?? "";
                Write();
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            lock (gate)
            {
                int v;
                return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            lock (gate)
            {
                float v;
                return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            lock (gate)
            {
                string v;
                return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                Store s = Data;
                return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                RemoveEverywhere(Data, key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Store s = Data;
                s.ints.Clear();
                s.floats.Clear();
                s.strings.Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Write();
            }
        }
    }
}
