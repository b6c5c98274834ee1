// Stand-in for UnityEngine's geometry value types (Rect, RectOffset, Plane, Ray, LayerMask, AnimationCurve)
// and UnityEngine.Random: all computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
        public Vector2 min { get { return new Vector2(xMin, yMin); } }
        public float xMin { get { return x; } }
        public float yMin { get { return y; } }

        public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
        public override bool Equals(object other) { return other is Rect r && Equals(r); }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }

        public override string ToString()
        {
            var c = CultureInfo.InvariantCulture;
            return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
    }

    public struct Ray
    {
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
    }

    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public bool GetSide(Vector3 point) { return Vector3.Dot(normal, point) + distance > 0f; }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0f;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers; a project's own layers are not known here.
        private static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(LayerNames, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }
        public float value { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        // Linear interpolation between keys; clamped outside the first and last key.
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                if (time > m_Keys[i].time) continue;
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                float span = b.time - a.time;
                // Between two keys this draws a straight line. Unity's AnimationCurve instead
                // interpolates with each key's in and out tangents as a cubic Hermite curve, so
                // values inside a segment differ from Unity unless the tangents make that segment
                // linear.
                return span <= 0f ? b.value : a.value + (b.value - a.value) * ((time - a.time) / span);
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static float value { get { return (float)generator.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI, radius = MathF.Sqrt(value);
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        /// <summary>
        /// Seeding makes the stream repeat from run to run. The numbers come from System.Random,
        /// though, so the same seed does not give the same values that Unity's generator gives.
        /// </summary>
        public static void InitState(int seed) { generator = new System.Random(seed); }

        // Upper bound exclusive, as Unity; returns min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

        // Both bounds inclusive, as Unity.
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }
}
