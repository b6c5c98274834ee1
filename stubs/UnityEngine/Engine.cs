// Host-facing API of the engine stand-in (not Unity API): the host program registers scenes and prefabs built in code,
// sets the data folders, and runs frames, doing the Unity player's part.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Where Resources.Load reads files from (the game's src/Resources copied to the output).
        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Set by Application.Quit.
        public static bool QuitRequested { get { return Application.quitRequested; } }

        // Forgets every object, scene, prefab, coroutine and the time; installs the main-thread
        // SynchronizationContext on the calling thread.
        public static void Reset()
        {
            Player.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Camera.onPreCull = null;
            Application.quitRequested = false;
            Application.isFocused = true;
            Input.touchCount = 0;
        }

        // The number of fingers on the screen, as Input.touchCount reports it.
        public static void SetTouchCount(int count) { Input.touchCount = count; }

        public static void SetDataFolders(string persistentDataPath, string temporaryCachePath)
        {
            Directory.CreateDirectory(persistentDataPath);
            Directory.CreateDirectory(temporaryCachePath);
            Application.persistentDataPath = persistentDataPath;
            Application.temporaryCachePath = temporaryCachePath;
            PlayerPrefs.Load();
        }

        // `build` creates the scene's objects; no messages are sent while it runs. Then Awake and OnEnable run for the
        // active objects in creation order (parents first), and Start before their first Update.
        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        // An asset object: in no scene, gets no messages, is not found by Find; Instantiate clones it.
        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            Player.prefabDepth++;
            try
            {
                var root = new GameObject(name);
                build?.Invoke(root);
                return root;
            }
            finally
            {
                Player.prefabDepth--;
            }
        }

        // Makes the prefab loadable with Resources.Load/LoadAll under the path (without extension).
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) { Resources.RegisterPrefab(resourcesPath, prefab); }

        // One frame: pending scene loads, Starts, Update, coroutines, the main-thread queue, LateUpdate,
        // end-of-frame coroutines and deferred destroys.
        public static void Frame(float deltaTime = 1f / 30f) { Player.Frame(deltaTime); }

        // Sends OnApplicationPause(paused) to every live behaviour.
        public static void SetApplicationPaused(bool paused)
        {
            Application.isFocused = !paused;
            Player.SendToAll("OnApplicationPause", new object[] { paused });
        }
    }
}
