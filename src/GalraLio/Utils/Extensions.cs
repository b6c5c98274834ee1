/*
 * Stateless extension helpers that work only on their arguments. They cover DOTween fades and
 * scale punches, EasyTouch gesture checks and canvas projection, next-frame actions, recursive
 * child search, edit-mode object handling, angle and range math, and a null filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalraLio.Utils
{
    public static class Extensions
    {
        public static Tweener FadeIn(this CanvasGroup cg, float duration)
        {
            // Activating the object and zeroing alpha first makes the fade run from fully
            // transparent, even if the group was partly visible.
            cg.gameObject.SetActive(true);
            cg.alpha = 0f;
            return DOTween.To(() => cg.alpha, value => cg.alpha = value, 1f, duration);
        }

        public static Tweener FadeOut(this CanvasGroup cg, float duration)
        {
            // OnStart forces alpha to 1 when the tween begins, so the fade always starts from
            // opaque; when it completes, the object is deactivated.
            var tween = DOTween.To(() => cg.alpha, value => cg.alpha = value, 0f, duration)
                .OnStart(() => cg.alpha = 1f);
            tween.OnComplete(() => cg.gameObject.SetActive(false));
            return tween;
        }

        public static bool IsTouchDown(this Gesture gesture)
        {
            // True when the current position equals the start position, meaning the touch has not
            // moved since it began.
            return gesture.startPosition == gesture.position;
        }

        public static void ExecuteInNextFrame(this MonoBehaviour go, Action action)
        {
            go.StartCoroutine(NextFrameCoroutine(action));
        }

        private static IEnumerator NextFrameCoroutine(Action action)
        {
            // Yielding null waits one frame; the coroutine runs on the given MonoBehaviour, so it
            // stops if that object is deactivated or destroyed first.
            yield return null;
            if (action != null)
                action();
        }

        public static Transform FindDeepChild(this Transform aParent, string aName)
        {
            // A direct Find match wins before any recursion; after that each child is searched in
            // turn, returning the first depth-first match.
            var result = aParent.Find(aName);
            if (result != null)
                return result;
            foreach (Transform child in aParent)
            {
                result = child.FindDeepChild(aName);
                if (result != null)
                    return result;
            }
            return null;
        }

        public static void DestroyNowOrLater(this GameObject go)
        {
            // During play, Destroy defers removal to the end of the frame; in edit mode,
            // DestroyImmediate is used instead.
            if (Application.isPlaying)
                Object.Destroy(go);
            else
                Object.DestroyImmediate(go);
        }

        public static RectTransform rectTransform(this Component cp)
        {
            return cp.transform as RectTransform;
        }

        public static Vector3 ToWorldPointOnCanvas(this Gesture gesture, Canvas canvas, Camera camera)
        {
            Vector3 v;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.rectTransform(), gesture.position, camera, out v);
            return v;
        }

        public static float NormalizedAngle(this float angle)
        {
            // Wraps into (-180, 180]: 540 becomes 180, -180 becomes 180, and 370 becomes 10.
            while (angle <= -180f || angle > 180f)
            {
                if (angle > 180f)
                    angle -= 360f;
                if (angle <= -180f)
                    angle += 360f;
            }
            return angle;
        }

        public static void SetNoSaveFlags(this GameObject go, bool recursive = true)
        {
            // Only in edit mode: the object and its transform get flags that keep them out of
            // saved scenes and builds and block editing, then each child is handled the same way.
            if (!Application.isPlaying)
            {
                Transform transform = go.transform;
                go.hideFlags |= HideFlags.DontSaveInBuild | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
                transform.hideFlags |= HideFlags.DontSaveInBuild | HideFlags.DontSaveInEditor | HideFlags.NotEditable;

                if (recursive)
                {
                    int childCount = transform.childCount;
                    for (int i = 0; i < childCount; ++i)
                    {
                        Transform childTransform = transform.GetChild(i);
                        if (childTransform != null && childTransform.gameObject != null)
                        {
                            childTransform.gameObject.SetNoSaveFlags(true);
                        }
                    }
                }
            }
        }

        public static Tween DoPunch(this GameObject g, float size, float duration)
        {
            return g.transform.DOScale(new Vector3(size, size), duration)
                .SetLoops(2, LoopType.Yoyo);
        }

        public static void ColorMaterials(this GameObject go, Color color)
        {
            MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                // A property block overrides _Color per renderer without creating material
                // instances; setting it replaces any block the renderer already had.
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                block.SetColor(Shader.PropertyToID("_Color"), color);
                meshRenderer.SetPropertyBlock(block);
            }
        }

        public static Tweener Punch(this Transform transform, float scale = 1, float size = 0.2f, float duration = .5f)
        {
            // Killing running tweens and resetting to a uniform scale keeps repeated punches from
            // stacking on a scale left mid-punch.
            transform.DOKill();

            transform.localScale = Vector3.one * scale;
            return transform.DOPunchScale(Vector3.one * size, duration, 1, 1);
        }

        public static float FromRange(this Vector2 range)
        {
            // Uniform pick between x and y: for (2, 6) and a random value of 0.25, the result is
            // 3.
            return range.x + UnityEngine.Random.value * (range.y - range.x);
        }

        public static IEnumerable<T> NotNullOnly<T>(this IEnumerable<T> enumerable) where T : class
        {
            // A null source yields an empty sequence; filtering happens lazily, during
            // enumeration.
            if (enumerable == null)
                yield break;
            foreach (var item in enumerable)
                if (item != null)
                    yield return item;
        }
    }
}
