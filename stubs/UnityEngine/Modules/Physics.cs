// Stand-in for UnityEngine's physics types: colliders keep their flags; nothing is simulated. A raycast tests the ray
// against the box of each active, enabled BoxCollider (its center and size in its object's space); other colliders
// are not hit.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Where the ray enters the collider within maxDistance.
        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // The ray in the object's space, clipped by the box's three pairs of faces.
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 origin = transform.InverseTransformPoint(ray.origin), direction = transform.InverseTransformVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = 0f, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(direction[i]) < 1E-9f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return false;
                    continue;
                }

                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }

            hit = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = this };
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
    }

    public sealed class CapsuleCollider : Collider
    {
    }

    public sealed class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }

        // Every collider of the layers the ray passes through, in no set order.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Object o in Player.FindObjects(typeof(Collider), false))
            {
                var collider = (Collider)o;
                if (collider.enabled && (1 << collider.gameObject.layer & layerMask) != 0 && collider.Raycast(ray, maxDistance, out RaycastHit hit)) hits.Add(hit);
            }
            return hits.ToArray();
        }
    }
}
