// Stand-in for the Unity engine (UnityEngine): only the members the XiuZhen scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The host sets deltaTime before each frame.</summary>
    public static class Time
    {
        public static float deltaTime { get; set; }
    }

    /// <summary>No touch and no mouse.</summary>
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static Touch GetTouch(int index)
        {
            return default;
        }
    }

    public struct Touch
    {
        public TouchPhase phase { get; }

        public Vector2 deltaPosition { get; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed portrait rectangle, unlike Unity, where the safe area follows the
        /// device's screen.
        /// </summary>
        public static Rect safeArea
        {
            get { return new Rect(0, 0, 1080, 1920); }
        }
    }

    /// <summary>Not the editor. Quit raises isQuitting, on which the host's loop stops.</summary>
    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>
    /// A GameObject load gives a new prefab object named after the path's last segment (not in
    /// the scene); a TextAsset load reads Resources/{path}.json, .txt or .bytes next to the program.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };

        public static T Load<T>(string path) where T : Object
        {
            string lastSegment = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(GameObject))
            {
                GameObject prefab = GameObject.CreatePrefabObject(lastSegment);
                string prefabFile = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
                if (File.Exists(prefabFile))
                {
                    // a prefab file holds the texts its objects start with: { "child/path": "text" }
                    foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(prefabFile)))
                    {
                        prefab.transform.Find(entry.Key).gameObject.prefabText = entry.Value;
                    }
                }

                return prefab as T;
            }

            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string extension in textExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                    {
                        TextAsset asset = new TextAsset(File.ReadAllText(file));
                        asset.name = lastSegment;
                        return asset as T;
                    }
                }
            }

            // Any other asset type gives null in this stub, unlike Unity, which loads it when it
            // exists.
            return null;
        }
    }

    /// <summary>Kept in PlayerPrefs.json next to the program: read at the first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static readonly Dictionary<string, string> values = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (values)
            {
                values[key] = value;
            }
        }

        public static void DeleteKey(string key)
        {
            lock (values)
            {
                values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (values)
            {
                values.Clear();
            }
        }

        public static void Save()
        {
            lock (values)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
