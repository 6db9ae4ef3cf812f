// Stand-in for the Unity engine: input, screen, application, PlayerPrefs, JsonUtility, WWW and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch[] s_touches = new Touch[0];

        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static int touchCount => s_touches.Length;
        public static void SetTouches(params Touch[] touches) => s_touches = touches;
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The fullscreen argument is ignored and only the sizes are stored, unlike Unity, which
        /// also switches the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";

        /// <summary>
        /// The URL is only printed to the console, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public static class PlayerPrefs
    {
        private static string s_path = Path.Combine(DataFolder(), "TwoBalls", "PlayerPrefs.json");
        private static JObject s_prefs;

        private static string DataFolder()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return folder.Length > 0 ? folder : Path.GetTempPath();
        }

        public static string FilePath
        {
            get { return s_path; }
            set { s_path = value; s_prefs = null; }
        }

        private static JObject Prefs => s_prefs ?? (s_prefs = File.Exists(s_path) ? JObject.Parse(File.ReadAllText(s_path)) : new JObject());

        private static JToken Get(string key, JTokenType type) => Prefs.TryGetValue(key, out JToken t) && t.Type == type ? t : null;

        /// <summary>
        /// Every change is written to the file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        private static void Set(string key, JToken value)
        {
            Prefs[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => (int?)Get(key, JTokenType.Integer) ?? defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => (float?)Get(key, JTokenType.Float) ?? defaultValue;
        public static string GetString(string key, string defaultValue = "") => (string)Get(key, JTokenType.String) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.RemoveAll();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_path)));
            File.WriteAllText(s_path, Prefs.ToString());
        }
    }

    public static class JsonUtility
    {
        private sealed class FieldsContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                List<MemberInfo> list = new List<MemberInfo>();
                if (type.BaseType != null && type.BaseType != typeof(object))
                {
                    list.AddRange(GetSerializableMembers(type.BaseType));
                }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        list.Add(f);
                    }
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsContract(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? string.Empty : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
    }

    public class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        public static string RootFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Register(string path, Object asset) => s_assets[path] = asset;
        public static Object Load(string path) => Load<Object>(path);

        /// <summary>
        /// Only registered assets or .json and .txt files under RootFolder load, files always as a
        /// TextAsset, while Unity loads any asset type from its Resources folders.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (s_assets.TryGetValue(path, out Object asset))
            {
                return asset as T ?? (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null);
            }
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(RootFolder, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
                }
            }
            return null;
        }
    }
}
