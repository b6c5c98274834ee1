// Stand-in for UnityEngine.GameObject: a named node with components, tag, layer and active state;
// Find/FindGameObjectWithTag search the live objects of the loaded scenes.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Plane = 4 and Quad = 5. Without them, CreatePrimitive's MeshCollider
    /// branch is reached only by casting other integers.
    /// </summary>
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal SceneData m_Scene;
        private string m_Tag = "Untagged";
        private int m_Layer;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Player.RegisterGameObject(this);
            m_Transform = new Transform();
            Player.Attach(this, m_Transform);
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.m_GameObject.activeInHierarchy;
            }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here, and null or empty becomes "Untagged". Unity rejects
            // tags that are not defined in the project's tag list.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public int layer
        {
            get { return m_Layer; }
            set
            {
                if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                else m_Layer = value;
            }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Player.ActiveChanged(this, was);
        }

        public Component AddComponent(Type componentType) { return Player.AddComponent(this, componentType); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return Cast<T>(Search(typeof(T), 0, true)); }

        public Component GetComponentInChildren(Type type, bool includeInactive) { return First(Search(type, 1, includeInactive)); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Search(type, 1, includeInactive).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(Search(typeof(T), 1, includeInactive)); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { Fill(results, Search(typeof(T), 1, includeInactive)); }

        public Component GetComponentInParent(Type type, bool includeInactive) { return First(Search(type, -1, includeInactive)); }
        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return Cast<T>(Search(typeof(T), -1, includeInactive)); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            else if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder) go.AddComponent<CapsuleCollider>();
            else go.AddComponent<MeshCollider>();
            return go;
        }

        // Finds an active object by name, or by a path "A/B" ("/A/B" starts at a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name[0] == '/';
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in Player.LiveGameObjects())
            {
                if (go.name != first || !go.activeInHierarchy || (rooted && go.transform.parent != null)) continue;
                if (slash < 0) return go;
                Transform found = go.transform.Find(path.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing in this stub. Unity throws UnityException
        /// for such a tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Player.LiveGameObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        // direction: 0 = this object only, 1 = this and its descendants, -1 = this and its ancestors.
        internal List<Component> Search(Type type, int direction, bool includeInactive)
        {
            var results = new List<Component>();
            if (direction < 0)
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (includeInactive || t.m_GameObject.activeInHierarchy) Collect(t.m_GameObject, type, results);
                }
            }
            else if (direction == 0)
            {
                Collect(this, type, results);
            }
            else
            {
                CollectTree(this, type, includeInactive, results);
            }
            return results;
        }

        private static void CollectTree(GameObject go, Type type, bool includeInactive, List<Component> results)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            Collect(go, type, results);
            foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, type, includeInactive, results);
        }

        private static void Collect(GameObject go, Type type, List<Component> results)
        {
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) results.Add(c);
            }
        }

        private static Component First(List<Component> list) { return list.Count > 0 ? list[0] : null; }

        private static T[] Cast<T>(List<Component> list)
        {
            var array = new T[list.Count];
            for (int i = 0; i < array.Length; i++) array[i] = (T)(object)list[i];
            return array;
        }

        private static void Fill<T>(List<T> results, List<Component> list)
        {
            results.Clear();
            foreach (Component c in list) results.Add((T)(object)c);
        }
    }
}
