// Stand-in for the Unity engine: Resources.Load (TextAssets and the placeholder prefabs under Resources/),
// TextAsset and PlayerPrefs (one JSON file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // GAME_RESOURCES, else the Resources folder beside the program.
        internal static string root = Environment.GetEnvironmentVariable("GAME_RESOURCES") is string r && r.Length > 0
            ? r : Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textKinds = { ".json", ".txt", ".xml" };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(root, path);
            if (type != typeof(TextAsset) && File.Exists(file + ".prefab"))
            {
                var go = (GameObject)Cached("prefab:" + path, () => Prefab.Read(File.ReadAllText(file + ".prefab"), Path.GetFileName(path)));
                if (type.IsAssignableFrom(typeof(GameObject))) return go;
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string text = textKinds.Select(k => file + k).FirstOrDefault(File.Exists);
            return text == null ? null : Cached("text:" + path, () => new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) });
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out var o)) cache[key] = o = make();
            return o;
        }
    }

    // The placeholder prefab format: {"name", "tag", "active", "components": [{"type", "fields", ...}], "children": [...]}.
    static class Prefab
    {
        static Dictionary<string, Type> types;

        internal static GameObject Read(string json, string defaultName)
        {
            var data = JObject.Parse(json);
            var wiring = new List<(Component, JObject)>();
            var root = Build(data, defaultName, wiring);
            foreach (var (component, fields) in wiring)
            {
                foreach (var p in fields.Properties())
                {
                    var f = component.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (f == null) throw new InvalidDataException("prefab " + defaultName + ": " + component.GetType().Name + " has no field " + p.Name);
                    f.SetValue(component, Value(root, p.Value, f.FieldType));
                }
            }
            return root;
        }

        static object Value(GameObject root, JToken token, Type type)
        {
            if (!typeof(Object).IsAssignableFrom(type) || token.Type != JTokenType.String) return token.ToObject(type);
            var target = root.transform;
            foreach (var part in ((string)token).Split('/', StringSplitOptions.RemoveEmptyEntries))
                target = target.Find(part) ?? throw new InvalidDataException("prefab " + root.name + ": no child " + token);
            if (type == typeof(GameObject)) return target.gameObject;
            return type == typeof(Transform) ? target : target.GetComponent(type);
        }

        static GameObject Build(JObject data, string defaultName, List<(Component, JObject)> wiring)
        {
            var go = new GameObject((string)data["name"] ?? defaultName, true) { tag = (string)data["tag"] ?? "Untagged" };
            foreach (JObject c in data["components"] ?? new JArray())
            {
                var component = go.AddComponent(TypeOf((string)c["type"]));
                if (component is AudioSource audio) audio.clip = (string)c["clip"] ?? "";
                if (component is Animator animator)
                {
                    animator.clipEvents = c["events"]?.ToObject<Dictionary<int, string>>() ?? animator.clipEvents;
                    animator.clipLength = (float?)c["length"] ?? 1;
                }
                if (component is Renderer renderer)
                {
                    var shader = Shader.Find((string)c["shader"] ?? "Standard");
                    var names = c["materials"]?.ToObject<string[]>() ?? new[] { (string)c["material"] ?? "" };
                    renderer.SetShared(names.Select(n => new Material(shader) { name = n }));
                }
                if (c["fields"] is JObject fields) wiring.Add((component, fields));
            }
            foreach (JObject child in data["children"] ?? new JArray())
                Build(child, "GameObject", wiring).transform.SetParent(go.transform, false);
            if (data["active"] is JToken a && !(bool)a) go.SetActive(false);
            return go;
        }

        static Type TypeOf(string name)
        {
            types ??= typeof(Prefab).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t))
                .GroupBy(t => t.Namespace == "UnityEngine" || t.Namespace == null ? t.Name : t.FullName)
                .ToDictionary(g => g.Key, g => g.OrderBy(t => t.Namespace == "UnityEngine" ? 0 : 1).First());
            return types.TryGetValue(name, out var t) ? t : throw new InvalidDataException("prefab: unknown component type " + name);
        }
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static readonly Dictionary<string, JValue> prefs = File.Exists(file)
            ? JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(file))
            : new Dictionary<string, JValue>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);

        // A value read as another type than it was stored gives the default, as in Unity.
        public static int GetInt(string key, int defaultValue = 0) =>
            prefs.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            prefs.TryGetValue(key, out var v) && v.Type == JTokenType.Float ? (float)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            prefs.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;

        public static void SetInt(string key, int value) { prefs[key] = new JValue(value); }
        public static void SetFloat(string key, float value) { prefs[key] = new JValue((double)value); }
        public static void SetString(string key, string value) { prefs[key] = new JValue(value ?? ""); }

        /// <summary>
        /// Save is the only method here that writes the file, while Unity also writes the prefs to
        /// disk when the application quits.
        /// </summary>
        public static void Save() =>
            File.WriteAllText(file, JsonConvert.SerializeObject(prefs, Formatting.Indented, new JsonSerializerSettings { FloatFormatHandling = FloatFormatHandling.Symbol }));
    }
}
