// Stand-in for the Unity player loop: keeps the live objects, sends MonoBehaviour messages by name (found by
// reflection, most-derived declaration first), runs coroutines, deferred destroys and the main-thread
// synchronization context, one frame at a time as the host asks (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Player
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Action> pendingOperations = new List<Action>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int buildDepth;
        internal static int prefabDepth;
        internal static SceneData buildingScene;
        internal static MainThreadContext context;
        private static bool inEndOfFrame;

        internal static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            pendingOperations.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            startQueue.Clear();
            buildDepth = 0;
            prefabDepth = 0;
            buildingScene = null;
            inEndOfFrame = false;
            context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        // ---- objects and components

        internal static void RegisterGameObject(GameObject go)
        {
            if (prefabDepth > 0)
            {
                go.m_IsAsset = true;
                return;
            }
            go.m_Scene = buildingScene ?? SceneManager.SceneForNewObjects();
            objects.Add(go);
        }

        // No messages are sent to prefab assets, nor to anything while a scene builder runs.
        internal static bool Silent(GameObject go) { return go.m_IsAsset || buildDepth > 0; }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset) behaviours.Add(mb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return null;
            if (type == typeof(RectTransform)) return go.m_Transform as RectTransform ?? ReplaceTransform(go);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(require.m_Type0) == null) AddComponent(go, require.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitializeDefaults(c, 0);
            Attach(go, c);
            if (!Silent(go) && go.activeInHierarchy) ActivateComponent(c);
            return c;
        }

        private static RectTransform ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = go;
            rt.CopyFrom(old);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            old.m_Children.Clear();
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal static ScriptableObject CreateScriptableObject(Type type, Action<ScriptableObject> fill)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitializeDefaults(so, 0);
            fill?.Invoke(so);
            Send(so, "Awake");
            Send(so, "OnEnable");
            return so;
        }

        internal static SceneData SceneOf(GameObject go)
        {
            return go.m_IsAsset ? null : go.m_Transform.root.m_GameObject.m_Scene;
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].m_Destroyed) yield return objects[i];
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            var found = new List<Object>();
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
                if (firstOnly && found.Count > 0) break;
            }
            return found;
        }

        internal static List<Transform> Siblings(Transform t)
        {
            if (t.m_Parent != null) return t.m_Parent.m_Children;
            var roots = new List<Transform>();
            SceneData scene = SceneOf(t.m_GameObject);
            if (scene == null) roots.Add(t);
            else
            {
                foreach (GameObject go in SceneManager.Roots(scene)) roots.Add(go.m_Transform);
            }
            return roots;
        }

        internal static void SetSiblingIndex(Transform t, int index)
        {
            List<Transform> siblings = Siblings(t);
            siblings.Remove(t);
            index = Math.Max(0, Math.Min(index, siblings.Count));
            if (t.m_Parent != null)
            {
                siblings.Insert(index, t);
                if (!Silent(t.m_GameObject)) SendToObject(t.m_Parent.m_GameObject, "OnTransformChildrenChanged");
                return;
            }
            if (t.m_GameObject.m_IsAsset) return;
            objects.Remove(t.m_GameObject);
            if (index < siblings.Count) objects.Insert(objects.IndexOf(siblings[index].m_GameObject), t.m_GameObject);
            else objects.Add(t.m_GameObject);
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (t.m_Destroyed || ReferenceEquals(parent, t.m_Parent)) return;
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError("Cannot make " + t.name + " a child of itself or of one of its children.");
                return;
            }
            GameObject go = t.m_GameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 position = t.position, scale = t.lossyScale;
            Quaternion rotation = t.rotation;
            SceneData scene = SceneOf(go);
            Transform old = t.m_Parent;
            old?.m_Children.Remove(t);
            t.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(t);
            else go.m_Scene = scene ?? go.m_Scene;
            if (worldPositionStays)
            {
                t.rotation = rotation;
                t.position = position;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                t.m_LocalScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
            }
            if (!Silent(go))
            {
                SendToTree(go, "OnTransformParentChanged");
                if (old != null) SendToObject(old.m_GameObject, "OnTransformChildrenChanged");
                if (parent != null) SendToObject(parent.m_GameObject, "OnTransformChildrenChanged");
            }
            ActiveChanged(go, wasActive);
        }

        private static float Divide(float a, float b) { return b == 0f ? a : a / b; }

        // ---- activation and messages

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive == now || Silent(go)) return;
            if (now) ActivateTree(go);
            else DeactivateTree(go);
        }

        // After a scene build: Awake/OnEnable for the objects made since the mark, parents before children.
        internal static void ActivateCreatedSince(int mark)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.m_Destroyed || go.GetInstanceID() <= mark) continue;
                Transform parent = go.m_Transform.m_Parent;
                if (parent == null || parent.m_GameObject.GetInstanceID() <= mark) ActivateTree(go);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.m_Destroyed || Silent(go) || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray()) ActivateComponent(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) ActivateTree(child.m_GameObject);
        }

        private static void ActivateComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_EnableCalled) Enable(mb);
        }

        private static void Enable(MonoBehaviour mb)
        {
            mb.m_EnableCalled = true;
            Send(mb, "OnEnable");
            if (!mb.m_Started && !mb.m_StartQueued)
            {
                mb.m_StartQueued = true;
                startQueue.Add(mb);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            mb.m_EnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                StopCoroutines(mb, null);
                if (mb.m_EnableCalled) Disable(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DeactivateTree(child.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || mb.m_GameObject == null || Silent(mb.m_GameObject)) return;
            if (!mb.m_Awoken || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_EnableCalled) Enable(mb);
            else if (!mb.m_Enabled && mb.m_EnableCalled) Disable(mb);
        }

        internal static void SendToObject(GameObject go, string message)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Send(mb, message);
            }
        }

        private static void SendToTree(GameObject go, string message)
        {
            SendToObject(go, message);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) SendToTree(child.m_GameObject, message);
        }

        internal static void Send(Object target, string message) { Send(target, message, null); }

        internal static void Send(Object target, string message, object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args == null ? 0 : args.Length);
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int parameterCount)
        {
            var key = (type, message, parameterCount);
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Behaviour) || t == typeof(Component)) break;
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == message && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }

        // ---- the frame

        internal static void Frame(float deltaTime)
        {
            if (context == null)
            {
                context = new MainThreadContext();
                SynchronizationContext.SetSynchronizationContext(context);
            }
            Time.Advance(deltaTime);
            foreach (Action operation in pendingOperations.ToArray())
            {
                pendingOperations.Remove(operation);
                operation();
            }
            RunStarts();
            // Only Update and LateUpdate are sent each frame. This loop never sends FixedUpdate,
            // unlike Unity, which calls it on its fixed timestep before Update.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Started && mb.m_EnableCalled) Send(mb, "Update");
            }
            foreach (Object agent in FindObjects(typeof(AI.NavMeshAgent), false)) ((AI.NavMeshAgent)agent).Step(Time.deltaTime);
            RunCoroutines(false);
            context?.Pump();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Started && mb.m_EnableCalled) Send(mb, "LateUpdate");
            }
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            RunDestroys();
            objects.RemoveAll(go => go.m_Destroyed);
            behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        private static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour mb = startQueue[0];
                startQueue.RemoveAt(0);
                mb.m_StartQueued = false;
                if (mb.m_Destroyed || mb.m_Started || !mb.m_EnableCalled) continue;
                mb.m_Started = true;
                Send(mb, "Start");
            }
        }

        internal static void SendToAll(string message, object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Awoken) Send(mb, message, args);
            }
        }

        // ---- destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        private static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject)
                {
                    Send(obj, "OnDisable");
                    Send(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            bool silent = Silent(go);
            if (!silent && go.activeInHierarchy) DeactivateTree(go);
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            if (!silent)
            {
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                    }
                }
            }
            if (go.m_Destroyed) return;
            Transform parent = go.m_Transform.m_Parent;
            parent?.m_Children.Remove(go.m_Transform);
            foreach (GameObject g in tree) MarkDestroyed(g);
            if (parent != null && !silent && !parent.m_Destroyed) SendToObject(parent.m_GameObject, "OnTransformChildrenChanged");
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, tree);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !Silent(c.m_GameObject))
            {
                StopCoroutines(mb, null);
                if (mb.m_EnableCalled) Disable(mb);
                if (mb.m_Awoken) Send(mb, "OnDestroy");
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, object which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.m_Done) continue;
                if (which == null ? ReferenceEquals(c.m_Owner, owner) : ReferenceEquals(c, which) || ReferenceEquals(c.m_Routine, which)) c.m_Done = true;
            }
        }

        private static void Step(Coroutine c)
        {
            c.m_Running = true;
            try
            {
                StepLoop(c);
            }
            finally
            {
                c.m_Running = false;
            }
        }

        private static void StepLoop(Coroutine c)
        {
            while (!c.m_Done)
            {
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    more = false;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object yielded = c.m_Routine.Current;
                c.m_Yielded = yielded;
                c.m_YieldFrame = Time.frameCount;
                if (yielded is WaitForSeconds seconds) c.m_ResumeTime = Time.time + seconds.m_Seconds;
                else if (yielded is WaitForEndOfFrame) c.m_YieldFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                else if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    var child = new Coroutine(c.m_Owner, nested);
                    coroutines.Add(child);
                    c.m_Yielded = child;
                    Step(child);
                }
                if (!(c.m_Yielded is Coroutine waited) || !waited.m_Done) return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (!waiting.m_Done && !waiting.m_Running && ReferenceEquals(waiting.m_Yielded, c)) Step(waiting);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (Object.IsNull(c.m_Owner))
                {
                    c.m_Done = true;
                    continue;
                }
                bool ready;
                try
                {
                    ready = IsReady(c, endOfFrame);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    c.m_Done = true;
                    continue;
                }
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.m_Done);
        }

        private static bool IsReady(Coroutine c, bool endOfFrame)
        {
            object y = c.m_Yielded;
            if (y is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= c.m_YieldFrame;
            if (endOfFrame) return false;
            if (y is Coroutine nested) return nested.m_Done;
            if (y is AsyncOperation operation) return operation.isDone;
            if (Time.frameCount <= c.m_YieldFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.m_ResumeTime;
            if (y is CustomYieldInstruction custom) return !custom.keepWaiting;
            return true;
        }
    }

    // The main thread's SynchronizationContext: continuations posted from any thread run at the next frame.
    internal sealed class MainThreadContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
        private readonly int threadId = Environment.CurrentManagedThreadId;

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
            }
        }

        internal bool IsMainThread { get { return Environment.CurrentManagedThreadId == threadId; } }

        public override SynchronizationContext CreateCopy() { return this; }

        internal void Pump()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
            {
                try
                {
                    item.Key(item.Value);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
