// Stand-in for UnityEngine's rendering types (textures, sprites, materials, shaders, meshes, renderers, cameras,
// canvases, Gizmos/GUI/Graphics): they keep the values set on them and draw nothing. Camera projects points with a
// simple pinhole (or orthographic) model on the fixed Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        internal Texture2D() : this(4, 4) { }

        public void SetPixels(Color[] colors)
        {
            // Unity needs at least width*height colors and accepts a longer array; this stub
            // refuses any length other than width*height.
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color[])colors.Clone();
        }

        public void Apply() { }
    }

    public static class ImageConversion
    {
        // Nothing is decoded: a PNG gives the texture its size (from the IHDR header); other data is refused.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47) return false;
            tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        // pivot is relative to the rect (0..1), as in Unity; the sprite's pivot property is in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                // Ids count up from 1 in the order names are first asked for: the first name gives
                // 1, the next new one 2. Unity also keeps one id per name for a run, but its
                // numbers differ.
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        internal Material() { }

        /// <summary>
        /// This stub always reports one pass, and SetPass always succeeds; Unity reads both from
        /// the material's shader.
        /// </summary>
        public int passCount { get { return 1; } }

        public bool SetPass(int pass) { return true; }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
    }

    public sealed class Mesh : Object
    {
        private readonly List<Vector3> vertexList = new List<Vector3>();
        private readonly List<Vector2> uvList = new List<Vector2>();
        private readonly List<List<int>> submeshes = new List<List<int>> { new List<int>() };

        public int subMeshCount { get { return submeshes.Count; } }

        public void Clear(bool keepVertexLayout)
        {
            vertexList.Clear();
            uvList.Clear();
            submeshes.Clear();
            submeshes.Add(new List<int>());
        }

        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }

        public void SetVertices(List<Vector3> inVertices)
        {
            vertexList.Clear();
            vertexList.AddRange(inVertices);
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
            // UVs for any channel but 0 are dropped here, where Unity stores every channel.
            if (channel != 0) return;
            uvList.Clear();
            uvList.AddRange(uvs);
        }

        /// <summary>
        /// A submesh index past the end adds empty submeshes here, and indices are never checked
        /// against the vertex count; Unity logs an error for an out-of-range submesh or
        /// out-of-range indices.
        /// </summary>
        public void SetTriangles(List<int> triangles, int submesh)
        {
            while (submeshes.Count <= submesh) submeshes.Add(new List<int>());
            submeshes[submesh] = new List<int>(triangles);
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }
        internal MaterialPropertyBlock PropertyBlock { get; private set; }

        /// <summary>
        /// This keeps the block object itself, so later SetColor calls on it still show. Unity
        /// copies the block's values at this call.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { PropertyBlock = properties; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class Font : Object
    {
    }

    public sealed class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreCull;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Object o in Player.FindObjects(typeof(Camera), false))
                {
                    var cam = (Camera)o;
                    if (cam.enabled && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(d.z);
            return new Vector3(0.5f + d.x / (2f * half.x), 0.5f + d.y / (2f * half.y), d.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        // Half width and height of the view at a distance along the view axis.
        private Vector2 HalfExtents(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            if (Math.Abs(halfHeight) < 1E-6f) halfHeight = 1E-6f;
            return new Vector2(halfHeight * aspect, halfHeight);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public static class RectTransformUtility
    {
        // Where the screen point's ray meets the rectangle's plane (an overlay canvas when cam is null).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            if (!new Plane(rect.rotation * Vector3.back, rect.position).Raycast(ray, out float distance)) return false;
            worldPoint = ray.GetPoint(distance);
            return true;
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
    }

    public enum FontStyle
    {
        Normal = 0
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex,
            MaterialPropertyBlock properties) { }

        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }
}
