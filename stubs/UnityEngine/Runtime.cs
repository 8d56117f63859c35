// Stand-in for Unity's runtime services: Application, Time, Input, Camera, Debug, Random and
// PlayerPrefs (kept in a file in persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder in GAME_DATA, else one under the system's temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string loadedLevelName { get; internal set; } = string.Empty;

        /// <summary>The scene is loaded at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        public static void OpenURL(string url)
        {
            Engine.Out.WriteLine("Application.OpenURL: " + url);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// This is a fixed step here; Unity reports the time the last frame really took.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    /// <summary>Keys and taps are set by the host and last one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static bool tapped;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>
        /// Only button 0 can report a press here; Unity reports presses for each mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && tapped; }

        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static void Tap(Vector3 screenPosition)
        {
            tapped = true;
            mousePosition = screenPosition;
        }

        internal static void EndFrame()
        {
            keys.Clear();
            tapped = false;
        }
    }

    /// <summary>50 screen pixels to one world unit, origin at the bottom left.</summary>
    public class Camera
    {
        public const float PixelsPerUnit = 50f;

        /// <summary>
        /// Always the same instance here, with a fixed 50-pixel scale; Unity returns the camera
        /// tagged MainCamera, or null when there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x / PixelsPerUnit, position.y / PixelsPerUnit, position.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Out.WriteLine(message);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }

        /// <summary>The upper bound is excluded, as in Unity's int overload.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        /// <summary>
        /// NextDouble never returns 1, so max itself is never returned here, unlike Unity's float
        /// overload, whose upper bound can be returned.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

        /// <summary>
        /// Never 1 here; Unity's Random.value can return 1.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }
    }

    /// <summary>Kept in memory, written by Save to a file in persistentDataPath and read back at
    /// first use.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                        {
                            values[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                                : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>Every stored key and value, sorted by key.</summary>
        public static IEnumerable<KeyValuePair<string, object>> Entries
        {
            get { return Values.OrderBy(p => p.Key, StringComparer.Ordinal).ToList(); }
        }

        public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return Values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, object>();
        }
    }
}
