// Stand-in for UnityEngine.PlayerPrefs: a key/value store of ints and strings kept in a JSON file under
// Application.persistentDataPath, written on every change and on Save.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key) is int v ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key) is string v ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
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

        // (Re)reads the file of the current Application.persistentDataPath.
        internal static void Load()
        {
            lock (gate)
            {
                values = new Dictionary<string, object>();
                loadedFrom = FilePath;
                if (!File.Exists(loadedFrom)) return;
                try
                {
                    foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(loadedFrom)))
                    {
                        switch (pair.Value.Type)
                        {
                            case JTokenType.Integer: values[pair.Key] = (int)pair.Value; break;
                            case JTokenType.String: values[pair.Key] = (string)pair.Value; break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: could not read " + loadedFrom + ": " + e.Message);
                }
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Load();
                return values;
            }
        }

        private static object Get(string key)
        {
            lock (gate)
            {
                return key != null && Values.TryGetValue(key, out object value) ? value : null;
            }
        }

        private static void Set(string key, object value)
        {
            lock (gate)
            {
                // Every Set or DeleteAll rewrites the whole file at once. Unity instead keeps
                // changes in memory until Save is called or the application quits.
                Values[key] = value;
                Write();
            }
        }

        private static void Write()
        {
            var json = new JObject();
            foreach (KeyValuePair<string, object> pair in Values) json[pair.Key] = new JValue(pair.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, json.ToString());
        }
    }
}
