// Stand-in for UnityEngine's physics types: colliders keep their flags; nothing is simulated, so raycasts hit nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider
    {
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
        public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
    }
}
