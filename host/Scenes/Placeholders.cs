using System;
using System.Reflection;
using GalraLio.MyGym.CustomAssets.Lists;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.OverheadUI;
using strange.extensions.context.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// Fills the fields the editor would have filled and the scene left empty: every public or
    /// [SerializeField] field of a component, GameObject or Transform type that is still null gets a
    /// blank object named after the field (a child of the component's object, or a prefab asset when
    /// the field names a prefab), with that component, itself filled the same way down to a few levels;
    /// a field of a single scene object's type (a view of the GUI root, or one with a static instance)
    /// is linked to that object.
    /// No art: sprites, clips and materials stay as they are; a sprite list (one picture per state)
    /// gets blank sprites.
    /// </summary>
    public static class Placeholders
    {
        private const int MaxDepth = 3;

        // The tree being filled, where a linked object is looked for first.
        private static GameObject tree;

        public static T Fill<T>(T component) where T : Component
        {
            Fill(component, 0);
            return component;
        }

        /// <summary>Fills every component of the object and of its children.</summary>
        public static GameObject FillTree(GameObject root)
        {
            tree = root;
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Fill(component, 0);
            }

            return root;
        }

        private static void Fill(Component component, int depth)
        {
            if (component != null) Fill(component, component, depth);
        }

        // Walks the fields of the component, and of the [Serializable] objects in its fields.
        private static void Fill(object target, Component owner, int depth)
        {
            if (depth >= MaxDepth) return;
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Serialized(field)) continue;
                    object value = field.GetValue(target);
                    if (field.FieldType == typeof(SpritesList))
                    {
                        if (!(value is Object list && list != null)) field.SetValue(target, BlankSprites());
                    }
                    else if (Fillable(field.FieldType))
                    {
                        if (!(value is Object existing && existing != null)) field.SetValue(target, Create(owner, target, field, depth));
                    }
                    else if (value != null && !(value is Object) && field.FieldType.IsClass && field.FieldType.IsDefined(typeof(SerializableAttribute), false) && !(value is System.Collections.IEnumerable))
                    {
                        Fill(value, owner, depth + 1);
                    }
                }
            }
        }

        // A sprite list (an icon's pictures, one per state) of blank sprites.
        private static SpritesList BlankSprites()
        {
            var list = ScriptableObject.CreateInstance<SpritesList>();
            list.array = new Sprite[16];
            for (int i = 0; i < list.array.Length; i++) list.array[i] = Resources.Load<Sprite>("UI/Blank");
            return list;
        }

        private static bool Serialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static bool Fillable(Type type)
        {
            if (type == typeof(GameObject)) return true;
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(ContextView).IsAssignableFrom(type);
        }

        private static object Create(Component owner, object target, FieldInfo field, int depth)
        {
            var type = field.FieldType;
            if (field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                object made = null;
                Engine.CreatePrefab(field.Name, root =>
                {
                    // An overhead icon's prefab (an icon holder's, or one of an overhead UI component)
                    // carries the icon part the overhead canvas places, as a button to tap.
                    if (target is OverheadIconInstanceHolder || type.Namespace?.StartsWith(typeof(OverheadUIIcon).Namespace) == true)
                    {
                        root.AddComponent<RectTransform>();
                        root.AddComponent<OverheadUIIcon>();
                        root.AddComponent<UnityEngine.UI.Image>();
                        root.AddComponent<UnityEngine.UI.Button>();
                    }

                    made = Make(root, type, depth);
                });
                return made;
            }

            // A single scene object (a view of the GUI root, or a type with a static instance) is
            // linked, as the editor links it.
            if (typeof(UIBaseView).IsAssignableFrom(type)
                || type.GetProperty("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null
                || type.GetField("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null)
            {
                var existing = (tree != null ? tree.GetComponentInChildren(type, true) : null) ?? Object.FindObjectOfType(type);
                if (existing != null) return existing;
            }

            var child = new GameObject(field.Name);
            child.transform.SetParent(owner.transform, false);
            return Make(child, type, depth);
        }

        private static object Make(GameObject gameObject, Type type, int depth)
        {
            if (type == typeof(GameObject)) return gameObject;
            if (type == typeof(Transform)) return gameObject.transform;
            var component = gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
            Fill(component, depth + 1);
            return component;
        }
    }
}
