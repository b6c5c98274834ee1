using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galralio.Base.Utils
{
    /// <summary>
    /// What a touch at a screen position hits: UI elements (through the event system) and scene
    /// objects (through physics rays from the main camera).
    /// </summary>
    public static class TouchUtils
    {
        /// <summary>
        /// Every layer but Unity's "Ignore Raycast" (layer 2).
        /// </summary>
        private const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The point where the ray through the screen position first hits the given layers; null
        /// when it hits nothing.
        /// </summary>
        public static Vector3? HitPoint(Vector2 screenPosition, int layerMask)
        {
            var hits = RaycastScene(screenPosition, layerMask);
            return hits.Length == 0 ? (Vector3?)null : hits[0].point;
        }

        /// <summary>
        /// The T on (or above) the topmost UI element at the screen position; null when none.
        /// </summary>
        public static T GetComponentInUi<T>(this Vector2 screenPosition) where T : class
        {
            var eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                return null;
            }

            var results = new List<RaycastResult>();
            eventSystem.RaycastAll(new PointerEventData(eventSystem) { position = screenPosition }, results);
            return results
                .Where(result => result.gameObject != null)
                .Select(result => result.gameObject.GetComponentInParent<T>())
                .FirstOrDefault(component => component != null);
        }

        /// <summary>
        /// Every T on the scene objects under the screen position (or their parents), nearest
        /// first.
        /// </summary>
        public static IEnumerable<T> GetTouchedComponentsInParent<T>(this Vector3 screenPosition) where T : class
        {
            return RaycastScene(screenPosition, DefaultRaycastLayers)
                .Where(hit => hit.collider != null)
                .SelectMany(hit => hit.collider.GetComponentsInParent<T>())
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The first T under the screen position, looking through the objects in front of it;
        /// null when none.
        /// </summary>
        public static T GetTouchedThroughComponent<T>(this Vector3 screenPosition) where T : class
        {
            return RaycastScene(screenPosition, DefaultRaycastLayers)
                .Where(hit => hit.collider != null)
                .Select(hit => hit.collider.GetComponent<T>())
                .FirstOrDefault(component => component != null);
        }

        private static RaycastHit[] RaycastScene(Vector2 screenPosition, int layerMask)
        {
            var camera = Camera.main;
            if (camera == null)
            {
                return new RaycastHit[0];
            }

            return Physics.RaycastAll(camera.ScreenPointToRay(screenPosition), float.PositiveInfinity, layerMask)
                .OrderBy(hit => hit.distance)
                .ToArray();
        }
    }
}
