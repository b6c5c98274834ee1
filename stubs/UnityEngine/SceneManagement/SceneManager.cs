// Stand-in for UnityEngine.SceneManagement: a scene's content is a builder registered by the host (Engine.RegisterScene);
// loading runs it with messages held back, then sends Awake/OnEnable as a scene load does; unloading destroys the
// scene's objects. New objects go to the active scene (the first one loaded; additive loads keep it).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        internal string name;
        internal int buildIndex;
        internal int handle;
        internal bool isLoaded;
        internal bool valid = true;
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        internal SceneData Data { get { return data; } }

        public int handle { get { return data?.handle ?? 0; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }

        public bool IsValid() { return data != null && data.valid; }
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : SceneManager.Roots(data).ToArray(); }

        public bool Equals(Scene other) { return data == other.data; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        private static readonly List<string> buildScenes = new List<string>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static SceneData active;
        private static SceneData dontDestroyScene;
        private static int lastHandle;

        public static int sceneCount { get { return loaded.Count; } }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= loaded.Count) throw new ArgumentException("Invalid scene index");
            return new Scene(loaded[index]);
        }

        public static Scene GetSceneByName(string name) { return new Scene(loaded.Find(s => s.name == name)); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The scene is built at once, inside this call; Unity's LoadScene finishes loading
            // only in the next frame.
            if (Builder(sceneName) != null) Load(sceneName, mode);
        }

        // The scene is built at the start of the next frame; the operation then completes.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (Builder(sceneName) == null) return null;
            var operation = new AsyncOperation();
            Action step = null;
            step = () =>
            {
                if (!operation.allowSceneActivation)
                {
                    operation.progress = 0.9f;
                    Player.pendingOperations.Add(step);
                    return;
                }
                Load(sceneName, mode);
                operation.Complete();
            };
            Player.pendingOperations.Add(step);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        // The scene's objects are destroyed (OnDisable, OnDestroy) at the start of the next frame.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = scene.Data;
            // Unity refuses to unload the only loaded scene. This stub unloads it too, and leaves
            // no active scene until a load or a new object makes one.
            if (data == null || !loaded.Contains(data)) throw new ArgumentException("Scene to unload is invalid");
            var operation = new AsyncOperation();
            Player.pendingOperations.Add(() =>
            {
                if (loaded.Contains(data)) Unload(data);
                operation.Complete();
            });
            return operation;
        }

        internal static SceneData DontDestroyScene
        {
            get { return dontDestroyScene ?? (dontDestroyScene = NewScene("DontDestroyOnLoad", -1)); }
        }

        internal static void Reset()
        {
            buildScenes.Clear();
            builders.Clear();
            loaded.Clear();
            active = null;
            dontDestroyScene = null;
        }

        internal static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) buildScenes.Add(name);
            builders[name] = build;
        }

        // Objects made when no scene was loaded go to an "Untitled" scene, as in a new Unity scene.
        internal static SceneData SceneForNewObjects()
        {
            if (active == null)
            {
                active = NewScene("Untitled", -1);
                active.isLoaded = true;
                loaded.Add(active);
            }
            return active;
        }

        internal static List<GameObject> Roots(SceneData scene)
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in Player.LiveGameObjects())
            {
                if (go.m_Transform.m_Parent == null && go.m_Scene == scene) roots.Add(go);
            }
            return roots;
        }

        private static Action Builder(string sceneName)
        {
            if (sceneName != null && builders.TryGetValue(sceneName, out Action build)) return build;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return null;
        }

        private static SceneData NewScene(string name, int buildIndex)
        {
            return new SceneData { name = name, buildIndex = buildIndex, handle = ++lastHandle };
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToArray()) Unload(s);
            }
            SceneData scene = NewScene(sceneName, buildScenes.IndexOf(sceneName));
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            int mark = Object.LastInstanceId;
            Player.buildDepth++;
            SceneData outer = Player.buildingScene;
            Player.buildingScene = scene;
            try
            {
                builders[sceneName]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Player.buildingScene = outer;
                Player.buildDepth--;
            }
            scene.isLoaded = true;
            if (Player.buildDepth == 0) Player.ActivateCreatedSince(mark);
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject root in Roots(scene)) Player.DestroyNow(root);
            scene.isLoaded = false;
            scene.valid = false;
            loaded.Remove(scene);
            if (active == scene) active = loaded.Count > 0 ? loaded[0] : null;
        }
    }
}
