// Stand-in for UnityEngine.Resources and TextAsset: text assets are files under Engine.ResourcesFolder (path plus .txt,
// .json, .csv, .bytes or .xml); a ScriptableObject is filled from a JSON file of the same path, field by field as Unity's
// serializer would; GameObjects and components come from prefabs the host registered; art types get a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Assets come first from the prefabs the host registered, then from files under the resources
    /// folder, and are cached by requested type and path. Unlike Unity, nothing is packed at build
    /// time, so any art type loads as a blank placeholder. TextAsset keeps the raw file bytes and
    /// drops a leading UTF-8 byte order mark only when text is read.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                bool bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(m_Bytes, 3, m_Bytes.Length - 3) : Encoding.UTF8.GetString(m_Bytes);
            }
        }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };
        private static readonly Type[] ArtTypes =
        {
            typeof(Sprite), typeof(Texture), typeof(Material), typeof(AudioClip), typeof(Font), typeof(Mesh),
            typeof(AnimationClip), typeof(RuntimeAnimatorController), typeof(Shader)
        };

        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);
            if (prefabs.TryGetValue(path, out GameObject prefab) && !Object.IsNull(prefab))
            {
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
                {
                    Component c = prefab.GetComponent(type);
                    if (c != null) return c;
                }
            }
            // The key holds the requested type, so Load(path) and Load<TextAsset>(path) read the
            // file twice and give two different objects, where Unity gives the one asset for both.
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object cached) && !Object.IsNull(cached)) return cached;
            Object asset = LoadFromFile(path, type);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

        // Everything of the type at the path or in the folder (and its subfolders).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            var paths = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string p in prefabs.Keys)
            {
                if (InFolder(p, path)) paths.Add(p);
            }
            string folder = Path.Combine(Engine.ResourcesFolder, path);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    string relative = Path.GetRelativePath(Engine.ResourcesFolder, file).Replace('\\', '/');
                    if (!relative.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) paths.Add(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length));
                }
            }
            var results = new List<Object>();
            foreach (string p in paths)
            {
                Object asset = Load(p, systemTypeInstance);
                if (asset != null && !results.Contains(asset)) results.Add(asset);
            }
            return results.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        // Loads at once; the request is already done.
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        /// <summary>
        /// Unlike Unity, nothing is unloaded: the loaded cache stays as it is, and the operation is
        /// already done when returned.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        internal static void Reset()
        {
            prefabs.Clear();
            loaded.Clear();
        }

        internal static void RegisterPrefab(string path, GameObject prefab) { prefabs[Normalize(path)] = prefab; }

        private static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim().Trim('/'); }

        private static bool InFolder(string path, string folder)
        {
            return folder.Length == 0 || string.Equals(path, folder, StringComparison.OrdinalIgnoreCase)
                || path.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
        }

        private static Object LoadFromFile(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in TextExtensions)
                {
                    string file = Path.Combine(Engine.ResourcesFolder, path + extension);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
            }
            // An untyped Load(path) never reaches this branch, because the text check above runs
            // first and returns the .json as a TextAsset, where Unity gives the ScriptableObject.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                string file = Path.Combine(Engine.ResourcesFolder, path + ".json");
                if (!File.Exists(file)) return null;
                string json = File.ReadAllText(file);
                ScriptableObject so = Player.CreateScriptableObject(type, o => JsonConvert.PopulateObject(json, o, JsonSettings));
                so.name = name;
                return so;
            }
            foreach (Type art in ArtTypes)
            {
                if (art.IsAssignableFrom(type) && !type.IsAbstract) return Placeholder(type, name);
            }
            return null;
        }

        private static Object Placeholder(Type type, string name)
        {
            Object asset = type == typeof(Sprite)
                ? Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f))
                : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // Unity's serializer rules for JSON: the fields Unity serializes, whatever their Json.NET attributes;
        // a reference to an engine object is written as its Resources path.
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            Converters = { new ObjectReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Cloner.SerializedFields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = member.Name;
                property.Ignored = false;
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        private sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Load((string)reader.Value, objectType);
                serializer.Deserialize(reader);
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(value is Object o && !Object.IsNull(o) ? o.name : null);
            }
        }
    }
}
