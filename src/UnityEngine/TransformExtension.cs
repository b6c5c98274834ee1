/*
 * Extension helpers for finding objects, components and tagged descendants in the transform
 * hierarchy, for setting layers and sprite sorting layers, and for building slash-separated scene
 * paths. Deep name searches go through FindDeepChild from the game's own extensions or through
 * recursive iterators. The iterator methods are lazy, so the hierarchy is walked only as results
 * are consumed.
 */
using System;
using System.Collections.Generic;
using GalraLio.Utils;

namespace UnityEngine
{
    /// <summary>
    /// Contains extension methods for <see cref="GameObject"/>
    /// </summary>
    public static class GameObjectExtension
    {
        public static T FindComponent<T>(string objectName) where T : class
        {
            // GameObject.Find sees only active objects; the result is null when nothing matches.
            var go = GameObject.Find(objectName);
            if (go != null)
                return go.GetComponent<T>();
            else return null;
        }

        public static T GetComponentInChild<T>(this GameObject gameObject, string childName) where T : class
        {
            // The first match in FindDeepChild's depth-first order is used; null comes back when
            // no child has that name or the child lacks the component.
            Transform child = gameObject.transform.FindDeepChild(childName);
            if (child != null)
                return child.GetComponent<T>();
            else return null;
        }

        public static T GetComponentInSelfOrChild<T>(this GameObject gameObject, string childName) where T : class
        {
            T self = gameObject.GetComponent<T>();
            if (self != null)
                return self;

            // Children are searched only when the object itself lacks the component.
            Transform child = gameObject.transform.FindDeepChild(childName);
            if (child != null)
                return child.GetComponent<T>();
            else return null;
        }

        public static T GetComponentInSelfOrParents<T>(this GameObject gameObject) where T : class
        {
            T self = gameObject.GetComponent<T>();
            if (self != null)
                return self;

            // Walks up one parent at a time and returns the nearest ancestor's component, or null
            // after passing the root.
            Transform currParent = gameObject.transform.parent;
            while (currParent != null)
            {
                var component = currParent.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
                currParent = currParent.transform.parent;
            }

            return null;
        }

        public static void SetSpriteRenderersSortingLayer(this GameObject gameObject, int sortingLayer)
        {
            if (gameObject != null)
            {
                // The value is assigned as sortingLayerID on each renderer found; a null object
                // does nothing.
                SpriteRenderer[] s = gameObject.GetComponentsInChildren<SpriteRenderer>();

                if (s != null)
                    foreach (SpriteRenderer spriteRenderer in s)
                        spriteRenderer.sortingLayerID = sortingLayer;
            }
        }

        public static string GetScenePath(this GameObject gameObject)
        {
            var currParent = gameObject;
            // Built from leaf to root: Leaf under Child under Root gives "/Root/Child/Leaf", and
            // the scene name is not included.
            string path = "/" + currParent.name;
            while (currParent.transform.parent != null)
            {
                currParent = currParent.transform.parent.gameObject;
                path = "/" + currParent.name + path;
            }
            return path;
        }
    }

    /// <summary>
    /// Contains extension methods for <see cref="Transform"/>
    /// </summary>
    public static class TransformExtension
    {
        /// <summary>
        /// Sets specified layer to target transform and to all of its children recursively
        /// </summary>
        /// <param name="transform">Target transform <see cref="Transform"/></param>
        /// <param name="layer">Layer number</param>
        public static void SetLayerRecursive(this Transform transform, int layer)
        {
            if (transform != null)
            {
                // Pre-order: this object is set before its children, and a null transform does
                // nothing.
                transform.gameObject.layer = layer;

                foreach (Transform child in transform)
                {
                    child.SetLayerRecursive(layer);
                }
            }
        }

        /// <summary>
        /// Tries to find component of this type on gameObject or its children
        /// </summary>
        /// <typeparam name="T">Type of the component</typeparam>
        /// <param name="gameObject">gameObject</param>
        /// <param name="childName">Name of the target child</param>
        /// <returns>Component of the gameObject if some found. Null otherwise</returns>
        public static T GetComponentInChild<T>(this Transform transform, string childName) where T : class
        {
            // A null transform or name returns null without searching.
            if (transform != null && childName != null)
            {
                var child = transform.FindDeepChild(childName);
                if (child != null)
                    return child.GetComponent<T>();
            }
            return null;
        }

        /// <summary>
        /// Tries to find childs by name
        /// </summary>
        /// <param name="childName">Name of the target child</param>
        /// <returns>Childs with searched name</returns>
        public static IEnumerable<Transform> FindDeepChilds(this Transform transform, string childName)
        {
            if (transform != null && childName != null)
            {
                //if this search transform
                var result = childName.Contains("/") ? transform.Find(childName) : null;
                // A name containing a slash is tried as a path from this transform; a hit replaces
                // the exact-name scan of direct children. Either way, every child is then searched
                // recursively, so matches at all depths are yielded, with this level's matches
                // before deeper ones.
                if (result != null)
                    yield return result;
                else
                    foreach (Transform sibling in transform)
                        if (sibling.name == childName)
                            yield return sibling;

                //search in child and recursive children for child with name equals childName
                foreach (Transform child in transform)
                {
                    foreach (Transform grandChild in child.FindDeepChilds(childName))
                        if (grandChild != null)
                            yield return grandChild;
                }
            }
        }

        public static IEnumerable<GameObject> FindDeepChildsWithTag(this Transform transform, string tag)
        {
            if (transform != null && tag != null)
            {
                foreach (Transform child in transform)
                {
                    if (child != null && child.gameObject != null)
                    {
                        // Pre-order walk that leaves out this transform itself and yields each
                        // tagged object before its tagged descendants.
                        if (child.gameObject.CompareTag(tag))
                            yield return child.gameObject;
                        //recursion
                        foreach (var progeny in child.FindDeepChildsWithTag(tag))
                            yield return progeny;
                    }
                }
            }
        }

        public static IEnumerable<GameObject> EnumerateDeepChildsWithTag(this Transform transform, string tag)
        {
            if (transform != null && tag != null)
            {
                foreach (Transform child in transform)
                {
                    if (child != null && child.gameObject != null)
                    {
                        if (child.gameObject.CompareTag(tag))
                            yield return child.gameObject;
                        // Same pre-order walk as FindDeepChildsWithTag, here calling itself in
                        // static form rather than as an extension.
                        foreach (var subChild in EnumerateDeepChildsWithTag(child, tag))
                            yield return subChild;
                    }
                }
            }
        }

        public static IEnumerable<T> GetComponentsInChildsForObjectsWithTag<T>(this Transform transform, string tag)
        {
            // Each tagged descendant contributes its own components and those under it, so a
            // component under two nested tagged objects is yielded twice.
            foreach (var obj in transform.EnumerateDeepChildsWithTag(tag))
            {
                var comps = obj.GetComponentsInChildren<T>();
                if (comps != null)
                {
                    foreach (var comp in comps)
                        yield return comp;
                }
            }
        }

        public static IEnumerable<Transform> GetChildsWithNamePrefix(this Transform transform, string prefix)
        {
            // Only direct children are checked; a null or empty prefix yields nothing, and
            // StartsWith compares using the current culture.
            if (transform == null || prefix == null || prefix == string.Empty)
                yield break;

            foreach (Transform child in transform)
            {
                if (child.name.StartsWith(prefix))
                    yield return child;
            }
        }

        public static string GetScenePath(this Transform transform)
        {
            var currParent = transform;
            // Same leaf-to-root build as the GameObject version, so both give the same path for
            // one object.
            string path = "/" + currParent.name;
            while (currParent.transform.parent != null)
            {
                currParent = currParent.transform.parent;
                path = "/" + currParent.name + path;
            }
            return path;
        }
    }
}
