// Stand-in for UnityEngine's player-level statics: Time (advanced by the host's frames), Application (folders set by
// the host, a phone on Android), Screen (a fixed phone screen), SystemInfo, QualitySettings and Cursor.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Time moves only when the host calls Advance, once per frame, with deltaTime scaled by
    /// timeScale, while realtimeSinceStartup reads a stopwatch that Reset restarts; the other
    /// classes answer with fixed values or values the host sets.
    /// </summary>
    public static class Time
    {
        private static Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Reset()
        {
            clock = Stopwatch.StartNew();
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "Data", "persistent");
        public static string temporaryCachePath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "Data", "cache");
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isFocused { get; internal set; } = true;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0.0"; } }
        public static string productName { get { return "My Gym"; } }
        public static string companyName { get { return "GalraLio"; } }
        public static string identifier { get { return "com.galralio.mygym"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;

        internal static bool quitRequested;

        /// <summary>
        /// Unity opens the URL in the device's browser; this only logs it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        /// <summary>
        /// Unity ends the player here; this only sends OnApplicationQuit, once, and sets a flag for
        /// the host.
        /// </summary>
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Player.SendToAll("OnApplicationQuit", null);
        }

        // No advertising identifier here: the callback answers at once that tracking is unavailable.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod?.Invoke("", false, "Advertising identifier is not available on this device");
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            stackTrace = stackTrace ?? new StackTrace(2, true).ToString();
            MainThreadContext main = Player.context;
            if (main != null && !main.IsMainThread) main.Post(_ => handlers(condition, stackTrace, type), null);
            else handlers(condition, stackTrace, type);
        }
    }

    /// <summary>
    /// Fixed sizes, where Unity reports the device's real screen, so no resolution or orientation
    /// change is ever seen.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 420f; } }
    }

    public static class SystemInfo
    {
        private static string cachedIdFolder;
        private static string cachedId;

        // Made once per data folder and kept in a file there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (cachedId != null && cachedIdFolder == folder) return cachedId;
                string file = Path.Combine(folder, "device-id.txt");
                string id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
                if (id.Length == 0)
                {
                    id = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(file, id);
                }
                cachedIdFolder = folder;
                cachedId = id;
                return id;
            }
        }

        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
    }

    public static class QualitySettings
    {
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int qualityLevel { get; private set; }

        public static void SetQualityLevel(int index) { qualityLevel = index; }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
