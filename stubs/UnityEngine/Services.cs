// Stand-in for the Unity engine's services: Time, Debug, Application, Screen, Input, PlayerPrefs, SerializeField.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Each frame counts as a fixed sixtieth of a second scaled by timeScale here, unlike
        /// Unity, which measures the real frame time.
        /// </summary>
        public static float deltaTime => timeScale / 60f;

        public static float time => (float)EngineLoop.now;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// The address is only printed here, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub, unlike Unity, which reports the real
        /// screen.
        /// </summary>
        public static int width => 1080;

        public static int height => 1920;
    }

    public enum KeyCode
    {
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static bool _held, _up;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        public static bool GetMouseButton(int button) => button == 0 && _held;

        public static bool GetMouseButtonUp(int button) => button == 0 && _up;

        public static void PressKey(KeyCode key) => _down.Add(key);

        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            _up |= _held && !held;
            _held = held;
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up = false;
        }

        internal static void Reset()
        {
            EndFrame();
            _held = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private static string _file;

        public static bool HasKey(string key) => _values.ContainsKey(key);

        public static string GetString(string key) => _values.TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value)
        {
            _values[key] = value;
            // Every change is written to the backing file at once here, unlike Unity, which writes
            // prefs on Save or on quit.
            Save();
        }

        public static void DeleteAll()
        {
            _values.Clear();
            Save();
        }

        public static void UseFile(string path)
        {
            _file = path;
            _values.Clear();
            if (path != null && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    _values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            }
        }

        private static void Save()
        {
            if (_file != null)
            {
                File.WriteAllLines(_file, _values.Select(p => p.Key + "\t" + p.Value));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
