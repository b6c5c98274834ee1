// Stand-in for Unity's serialization as Instantiate uses it: which fields Unity would serialize (public or
// [SerializeField], not static, readonly or [NonSerialized], of a serializable type), a deep copy of them with references
// into the cloned hierarchy remapped onto the clones, and the defaults Unity's serializer gives to empty fields
// ("" strings, empty arrays and lists, new instances of [Serializable] classes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Nesting deeper than this is dropped as null here. Unity's serializer stops at a depth
        /// limit of 10 instead.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                    InitializeDefaults(pair.Value, 0);
                }
            }
            root.name = source.name + "(Clone)";

            Transform t = root.m_Transform;
            if (parent == null || worldSpace)
            {
                t.position = source.m_Transform.position;
                t.rotation = source.m_Transform.rotation;
                t.localScale = source.m_Transform.lossyScale;
            }
            if (parent != null) Player.SetParent(t, parent, worldSpace);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (!Player.Silent(root)) Player.ActivateTree(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            if (source.m_Transform is RectTransform) go.AddComponent(typeof(RectTransform));
            go.m_Transform.CopyFrom(source.m_Transform);
            map[source.m_Transform] = go.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)clone).m_Enabled = b.m_Enabled;
                Player.Attach(go, clone);
                map[c] = clone;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childClone = CloneTree(child.m_GameObject, map);
                childClone.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childClone.m_Transform);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Object clone;
            if (original is ScriptableObject)
            {
                clone = Player.CreateScriptableObject(original.GetType(), so => CopyFields(original, so, null, 0));
            }
            else
            {
                // This is a memberwise copy, so reference-typed fields of the clone share their
                // objects with the original. Unity makes an independent engine-side copy of the
                // asset.
                clone = original.ShallowClone();
            }
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                if (Object.IsNull(o)) return null;
                return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && IsEngineType(type))) return value;
            if (depth >= MaxDepth) return null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            object result = CreateNew(type);
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        internal static void InitializeDefaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                Type type = f.FieldType;
                if (type == typeof(string)) f.SetValue(target, "");
                else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                else if (depth < MaxDepth && !typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    object value = CreateNew(type);
                    InitializeDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var fields = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ScriptableObject)) break;
                    bool engine = IsEngineType(t);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializableType(f.FieldType, true)) continue;
                        if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) fields.Add(f);
                    }
                }
                cached = fields.ToArray();
                fieldCache[type] = cached;
                return cached;
            }
        }

        private static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray)
            {
                return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
            }
            if (type.IsInterface || type.IsPointer || typeof(Delegate).IsAssignableFrom(type) || type.IsGenericTypeDefinition) return false;
            if (type.Assembly == typeof(object).Assembly) return false;
            return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && IsEngineType(type));
        }

        private static bool IsEngineType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly && type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        private static object CreateNew(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
