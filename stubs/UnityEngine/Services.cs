// Stand-in for the Unity engine, not Unity: time, input, preferences, files, JSON and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This is fixed at one sixtieth of a second; Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, E, Mouse0, Mouse1 }

    // The host holds keys and buttons by name and sets axes for the frames to come.
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>();
        private static HashSet<string> last = new HashSet<string>(), down = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Hold(string name) => held.Add(name);
        public static void SetAxis(string name, float value) => axes[name] = value;

        // Lets go of everything, so that the next hold is a new press.
        public static void Release()
        {
            held.Clear();
            last.Clear();
            axes.Clear();
        }

        internal static void NextFrame()
        {
            down = new HashSet<string>(held.Except(last));
            last = new HashSet<string>(held);
        }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Preferences are held in memory only, so nothing outlives the process, unlike Unity,
        /// which stores them on disk.
        /// </summary>
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue) => prefs.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue) => prefs.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
    }

    // Public fields keyed by field name, as Unity's JsonUtility writes them.
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        /// <summary>
        /// Nothing is drawn here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
