// Stand-in for Unity's PlayerPrefs, JsonUtility, Resources, TextAsset, Application, SystemInfo, Input,
// Screen and Debug.
#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are what Unity goes by
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Kept as JSON ({"key": ["i" | "f" | "s", "value"]}) in PlayerPrefs.json in persistentDataPath,
    // written on every change.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string[]> cache;
        static string cachePath;

        static Dictionary<string, string[]> Prefs()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (cache == null || cachePath != path)
            {
                cachePath = path;
                cache = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new Dictionary<string, string[]>();
            }
            return cache;
        }

        static void Set(string key, string type, string value) { Prefs()[key] = new[] { type, value }; Save(); }

        static string Get(string key, string type)
        {
            return Prefs().TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s", value); }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
        public static void DeleteAll() { Prefs().Clear(); Save(); }
        public static void Save() { string json = JsonSerializer.Serialize(Prefs()); File.WriteAllText(cachePath, json); }
    }

    // Public and [SerializeField] fields of [Serializable] classes, arrays and List<T> of them; enums as
    // numbers.
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            Write(sb, obj, obj.GetType());
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException) { throw new ArgumentException("JSON parse error: Invalid value."); }
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            return (T)Read(doc.RootElement, typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var types = new List<Type>();
            for (; t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            // Fields are taken without checking that their class carries [Serializable], so in
            // this stub a nested plain class is written and read, unlike Unity, which skips fields
            // whose class is not marked [Serializable].
            return types.SelectMany(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.Attributes.HasFlag(FieldAttributes.NotSerialized) && !f.IsInitOnly);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static void Write(StringBuilder sb, object v, Type t)
        {
            Type element = ElementType(t);
            if (t.IsEnum) sb.Append(Convert.ToInt64(v));
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t == typeof(string)) sb.Append(JsonSerializer.Serialize((string)v ?? "", new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            else if (t == typeof(float) || t == typeof(double))
            {
                string s = t == typeof(float) ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : ((double)v).ToString("R", CultureInfo.InvariantCulture);
                sb.Append(s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s);
            }
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (element != null)
            {
                sb.Append('[');
                int i = 0;
                if (v != null) foreach (object e in (IEnumerable)v) { if (i++ > 0) sb.Append(','); Write(sb, e, element); }
                sb.Append(']');
            }
            else
            {
                v = v ?? Activator.CreateInstance(t, true);
                sb.Append('{');
                int i = 0;
                foreach (FieldInfo f in Fields(t))
                {
                    if (i++ > 0) sb.Append(',');
                    sb.Append('"').Append(f.Name).Append("\":");
                    Write(sb, f.GetValue(v), f.FieldType);
                }
                sb.Append('}');
            }
        }

        static object Read(JsonElement e, Type t)
        {
            Type element = ElementType(t);
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t == typeof(bool)) return e.GetBoolean();
            if (t == typeof(string)) return e.GetString();
            if (t.IsPrimitive) return Convert.ChangeType(e.TryGetInt64(out long l) ? l : e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (element != null)
            {
                var items = e.EnumerateArray().Select(x => Read(x, element)).ToList();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object x in items) list.Add(x);
                return list;
            }
            object o = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Fields(t))
                if (e.TryGetProperty(f.Name, out JsonElement v) && v.ValueKind != JsonValueKind.Null)
                {
                    // A value of the wrong kind leaves the field as it was, as Unity's reader does.
                    try { f.SetValue(o, Read(v, f.FieldType)); }
                    catch (InvalidOperationException) { }
                }
            return o;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Only text assets exist in these sources; any other asset type loads as null.
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".html", ".htm", ".xml", ".bytes", ".json", ".csv", ".yaml", ".fnt" };

        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*")
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
            if (file == null) return null;
            return (T)(Object)new TextAsset { text = File.ReadAllText(file), name = Path.GetFileName(path) };
        }
    }

    public enum SystemLanguage { Belarusian = 2, English = 10, Russian = 30, Ukrainian = 37 }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        // Not Unity members: what the game asked of the platform, for the host and tests to read.
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                // The folder comes from UNITY_DATA_PATH, or else a data folder under the working
                // directory, and it is created on each read; Unity instead gives a fixed
                // per-application folder of the platform.
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always LinuxPlayer in this stub, whatever the host, unlike Unity, which reports the
        /// platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Russian, Ukrainian and Belarusian UI cultures are told apart here, and
                // every other culture gives English, unlike Unity, which reports the device
                // language from a much longer list.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "be": return SystemLanguage.Belarusian;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>
        /// Nothing is opened or quit in this stub: the URL is only recorded and Quit only sets a
        /// flag, unlike Unity, which opens the URL and ends the player.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }
        public static void Quit() { quitRequested = true; }
    }

    public static class SystemInfo
    {
        // A GUID made once and kept in persistentDataPath.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier");
                if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path);
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    // No keyboard, mouse or touch input reaches these scripts.
    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 size in this stub, unlike Unity, which reports the current screen
        /// or window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }
}
