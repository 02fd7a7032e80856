/*
 * Stand-in for Unity's asset and file access (UnityEngine.Resources, TextAsset, Application and
 * JsonUtility). Resources reads the game's Resources folder beside the built game: a data file is a
 * TextAsset, and a .prefab file is a prefab in a plain text form (a tag line, a layer line that may
 * add "inactive", then one line per component of the root: its class and field=value for public
 * fields). The art is missing, so a Sprite or an AudioClip is a blank placeholder named after its
 * path, and a prefab path with no file loads an empty prefab. JsonUtility hands on to
 * System.Text.Json.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// The folder that holds Resources: the built game's own.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>
        /// The save folder: UNITY_PERSISTENT_DATA_PATH when set, else a folder in the user's data.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SpinArena")
                    : path;
            }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly string[] s_DataExtensions = { ".xml", ".txt", ".json", ".bytes" };

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        private static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object asset;
            if (!s_Cache.TryGetValue(key, out asset) || !asset)
            {
                asset = Make(path, type);
                s_Cache[key] = asset;
            }
            return asset;
        }

        private static Object Make(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            if (type == typeof(Sprite))
            {
                return new Sprite { name = path };
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip { name = path };
            }
            string data = s_DataExtensions.Select(ext => file + ext).FirstOrDefault(File.Exists);
            if (data != null && (type == typeof(TextAsset) || type == typeof(Object) && !File.Exists(file + ".prefab")))
            {
                return new TextAsset { name = name, text = File.ReadAllText(data) };
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return LoadPrefab(file + ".prefab", name);
            }
            return null;
        }

        private static GameObject LoadPrefab(string file, string name)
        {
            GameObject prefab = new GameObject(name, true);
            if (!File.Exists(file))
            {
                return prefab;
            }
            string[] lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
            prefab.tag = lines[0].Trim();
            string[] layer = lines[1].Trim().Split(' ');
            prefab.layer = int.Parse(layer[0]);
            prefab.SetActive(layer.Length < 2 || layer[1] != "inactive");
            foreach (string line in lines.Skip(2))
            {
                string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(parts[0]) ?? a.GetType("UnityEngine." + parts[0])).FirstOrDefault(t => t != null);
                if (type == null)
                {
                    throw new InvalidDataException(file + ": no component class " + parts[0]);
                }
                Component c = prefab.AddComponent(type);
                foreach (string assignment in parts.Skip(1))
                {
                    string[] pair = assignment.Split('=');
                    FieldInfo field = type.GetField(pair[0]);
                    object value = field.FieldType.IsEnum ? Enum.Parse(field.FieldType, pair[1]) : Convert.ChangeType(pair[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture);
                    field.SetValue(c, value);
                }
            }
            return prefab;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        }

        /// <summary>
        /// Malformed JSON throws ArgumentException, as Unity's does.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, s_Options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
