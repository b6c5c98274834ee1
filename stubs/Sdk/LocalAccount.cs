// Shared by the sign-in and push stand-ins (Facebook, Google Play Games, Firebase Instance ID):
// the local account of this machine. Sign-in is not rebuilt: an id, a display name and a token
// are made once and kept in a file under Application.persistentDataPath (with what the sign-in
// stand-ins keep of their sign-ins), so every run on this
// machine signs in as the same local user. Without a usable folder they live for the run only.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SdkStandIns
{
    internal static class LocalAccount
    {
        private const string FileName = "sdk-local-account.json";
        private static readonly object sync = new object();
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        public static string UserId => GetOrCreate("userId", () => "local-" + Guid.NewGuid().ToString("N").Substring(0, 16));

        public static string DisplayName => GetOrCreate("displayName", () => "Local Player");

        public static string PushToken => GetOrCreate("pushToken", () => Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));

        public static bool GetFlag(string key)
        {
            lock (sync)
            {
                Load();
                return values.TryGetValue(key, out string value) && value == "true";
            }
        }

        public static void SetFlag(string key, bool value)
        {
            lock (sync)
            {
                Load();
                values[key] = value ? "true" : "false";
                Save();
            }
        }

        /// <summary>A value kept for the local user, or null.</summary>
        public static string GetValue(string key)
        {
            lock (sync)
            {
                Load();
                return values.TryGetValue(key, out string value) ? value : null;
            }
        }

        /// <summary>Keeps a value for the local user; null forgets it.</summary>
        public static void SetValue(string key, string value)
        {
            lock (sync)
            {
                Load();
                if (value == null) values.Remove(key);
                else values[key] = value;
                Save();
            }
        }

        private static string GetOrCreate(string key, Func<string> create)
        {
            lock (sync)
            {
                Load();
                if (!values.TryGetValue(key, out string value))
                {
                    value = create();
                    values[key] = value;
                    Save();
                }

                return value;
            }
        }

        private static string FilePath
        {
            get
            {
                string folder = UnityEngine.Application.persistentDataPath;
                return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, FileName);
            }
        }

        // Reloads when the data folder changes (a test per folder), keeps the values otherwise.
        private static void Load()
        {
            string path = FilePath;
            if (values != null && path == loadedFrom)
            {
                return;
            }

            loadedFrom = path;
            values = null;
            try
            {
                if (path != null && File.Exists(path))
                {
                    values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                UnityEngine.Debug.LogWarning("Local account file could not be read: " + e.Message);
            }

            values = values ?? new Dictionary<string, string>();
        }

        private static void Save()
        {
            string path = loadedFrom;
            if (path == null)
            {
                return;
            }

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                UnityEngine.Debug.LogWarning("Local account file could not be written: " + e.Message);
            }
        }
    }
}
