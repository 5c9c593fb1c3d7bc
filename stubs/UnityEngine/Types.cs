// Stand-in for the game engine's small value types, components and static services that the
// game's scripts call: each does the plain work the engine does, on this machine.
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum SystemLanguage { Japanese, English, Unknown }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float realtimeSinceStartup;
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 640 unless a caller sets it, whereas Unity reports the real screen's width.
        /// </summary>
        public static int width = 640;
    }

    public static class Random
    {
        internal static System.Random source = new System.Random();

        /// <summary>An int from min, inclusive, to max, exclusive.</summary>
        public static int Range(int min, int max) { return source.Next(min, max); }
    }

    public static class Input
    {
        internal static bool mouseDown;

        /// <summary>
        /// Only button 0 can report a press here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true once set, whereas Unity's turns false when the clip ends. The
        /// particle system's isPlaying behaves the same way.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class BoxCollider : Behaviour { }

    public class MeshRenderer : Component { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class AsyncOperation
    {
        internal string sceneName;

        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        /// <summary>A setting: the environment variable UNITY_PERSISTENT_DATA_PATH, else a folder
        /// under the machine's temporary folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Path.GetTempPath(), "game-persistent-data");
            }
        }

        public static void Quit()
        {
            Debug.Log("[engine] Application.Quit");
            Host.Quit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("[engine] OpenURL " + url);
            // Nothing is opened: the address is only logged and kept on the host, where Unity
            // opens it in the browser.
            Host.lastOpenedUrl = url;
        }

        /// <summary>Once activation is allowed, the next frame destroys every root object not kept
        /// by DontDestroyOnLoad and builds the named scene.</summary>
        public static AsyncOperation LoadLevelAsync(string sceneName)
        {
            Host.loading = new AsyncOperation { sceneName = sceneName };
            return Host.loading;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>Public fields to and from JSON, handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }

        /// <summary>
        /// System.Text.Json also writes public properties and skips private [SerializeField]
        /// fields. Unity's JsonUtility writes serializable fields only.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }
}
