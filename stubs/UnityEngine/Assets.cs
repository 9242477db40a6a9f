// Stand-in for Unity's assets and platform services (UnityEngine): Resources (what ships in
// src/Resources beside the build, and what the host registers), TextAsset, PlayerPrefs kept in a file,
// Application, Debug, the inspector attributes, and the renderers and art types, which keep their
// values and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object found = Host.Assets.Where(a => a.Key == path).Select(a => a.Value).FirstOrDefault();
            if (found == null && !cache.TryGetValue(path, out found))
            {
                string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                    ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                    : null;
                // A path with no file gives a placeholder for the Sprite, Texture2D, Texture or
                // AudioClip types, whereas Unity's Resources.Load returns null for a path that
                // holds no asset.
                found = file != null ? LoadFile(file, type) : Placeholder(path, type);
                if (found != null) cache[path] = found;
            }
            if (found is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return found != null && type.IsInstanceOfType(found) ? found : null;
        }

        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            List<string> paths = Host.Assets.Select(a => a.Key).Where(k => k.StartsWith(prefix) || path == "").ToList();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!paths.Contains(rel)) paths.Add(rel);
                }
            return paths.OrderBy(p => p, StringComparer.Ordinal).Select(p => Load(p, typeof(T))).OfType<T>().ToArray();
        }

        // Art and sound are not shipped: a path that names one gives a blank placeholder.
        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(Sprite)) return new Sprite(new Texture2D(100, 100), name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(100, 100) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 1f);
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            string text = File.ReadAllText(file);
            string name = Path.GetFileNameWithoutExtension(file);
            if (Path.GetExtension(file) != ".json" || type == typeof(TextAsset)) return new TextAsset(text) { name = name };
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                JsonElement root = doc.RootElement;
                Type soType = type;
                if (root.TryGetProperty("m_Script", out JsonElement script))
                    soType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script.GetString())).FirstOrDefault(t => t != null);
                if (soType == null || !typeof(ScriptableObject).IsAssignableFrom(soType)) return new TextAsset(text) { name = name };
                ScriptableObject so = ScriptableObject.CreateInstance(soType);
                so.name = name;
                Json.Fill(so, root);
                return so;
            }
        }
    }

    // Fills serialized fields from JSON as JsonUtility does; a field that refers to an asset holds its
    // Resources path.
    internal static class Json
    {
        internal static void Fill(object target, JsonElement element)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Cloner.Serialized(f) && element.TryGetProperty(f.Name, out JsonElement value))
                        f.SetValue(target, Read(value, f.FieldType));
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(e.GetString(), type);
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt32());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                JsonElement[] items = e.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Read(items[i], et), i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            object o = Activator.CreateInstance(type, true);
            if (type.IsValueType)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    FieldInfo f = type.GetField(p.Name);
                    if (f != null) f.SetValue(o, Read(p.Value, f.FieldType));
                    else type.GetProperty(p.Name)?.SetValue(o, Read(p.Value, type.GetProperty(p.Name).PropertyType));
                }
                return o;
            }
            Fill(o, e);
            return o;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every Set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // Where PlayerPrefs are kept; the environment variable GAME_DATA_PATH sets it from outside.
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return !string.IsNullOrEmpty(env) ? env
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
            }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>
        /// Settable here, while Unity's Application.version is read-only.
        /// </summary>
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Always LinuxPlayer, and internetReachability is always NotReachable, whatever machine
        /// runs this.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// Only records the address and prints it, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Both write to standard error, not to a Unity console or log file.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// Min and max are dropped, while Unity's RangeAttribute keeps them in public fields, as
    /// Unity's HeaderAttribute keeps its header.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Shader : Object { }
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; } = new Shader();
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material materialValue;
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return materialValue ?? (materialValue = new Material()); } set { materialValue = value; } }
        /// <summary>
        /// Gives the shared material itself, so a change reaches every renderer that shares it;
        /// Unity's getter makes a copy for this renderer on first use.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { materialValue = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>
        /// Bounds are always centred on the origin because Create ignores its pivot argument, while
        /// in Unity the centre moves with the pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        internal Sprite(Texture2D texture, string spriteName) : this(texture, new Rect(0, 0, texture.width, texture.height), 100f) { name = spriteName; }
        Sprite(Texture2D texture, Rect rect, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pixelsPerUnit = pixelsPerUnit;
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(texture, rect, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite(texture, rect, pixelsPerUnit); }
        /// <summary>A blank placeholder for art that the game does not ship.</summary>
        public static Sprite Blank(string spriteName) { return new Sprite(new Texture2D(100, 100), spriteName); }
    }
}
