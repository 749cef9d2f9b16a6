// Stand-in for Unity's Input, Time, Cursor, GUIUtility, PlayerPrefs, Application and Resources.
// The Player feeds the input (SetKey, SetAxis) and registers the resources (Resources.Register).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Fixed at 0.02 s, unlike Unity, where deltaTime is the measured length of the last frame, so
    /// here 50 frames always make one second.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Escape, Return, Home, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static HashSet<KeyCode> wanted = new(), held = new(), before = new();
        static Dictionary<string, float> axes = new();

        public static bool anyKey => held.Count > 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// Unity throws for an axis name that is not set up in its input settings; this stub
        /// returns 0 for any name never passed to SetAxis.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

        /// <summary>Holds or releases a key from the next frame on (Player).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) wanted.Add(key); else wanted.Remove(key);
        }

        /// <summary>Sets an axis until it is set again (Player).</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void NextFrame()
        {
            before = held;
            held = new HashSet<KeyCode>(wanted);
        }

        internal static void Reset()
        {
            wanted.Clear();
            held.Clear();
            before.Clear();
            axes.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class GUIUtility
    {
        public static int hotControl;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new();
        static string file;

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        internal static void Load(string path)
        {
            file = path;
            values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                values[parts[0]] = parts[1] == "int"
                    ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
        }

        internal static void Save()
        {
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public static class Application
    {
        /// <summary>
        /// The working directory here, unlike Unity, where dataPath names the game's own data
        /// folder.
        /// </summary>
        public static string dataPath => Directory.GetCurrentDirectory();
        public static void LoadLevel(int index) => Engine.RequestLevel(index);
        public static void Quit() => Engine.Quit();
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> registry = new();

        public static Object Load(string path) => registry.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>Makes an asset loadable under path (Player); a GameObject becomes a prefab.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) Engine.MakePrefab(g);
            registry[path] = asset;
        }
    }
}
