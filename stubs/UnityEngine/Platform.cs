// Stand-in for the Unity engine's device side: Input, Screen, PlayerPrefs, Resources and Application.
// Stand-in only: Input.SetKey, Input.SetTouches and the settable acceleration, Screen width and Application
// fields let the start and the tests act as the device; Input.EndFrame ends the frame's key presses and releases;
// Application.QuitRequested and lastURL record Quit and OpenURL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public enum KeyCode {
        Return, Escape, Space, Delete, KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow, Q
    }

    public struct Touch {
        public Vector2 position;
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector2[] touches = new Vector2[0];

        public static Vector3 acceleration;

        public static void SetKey(KeyCode key, bool isHeld) {
            if (isHeld) { if (held.Add(key)) down.Add(key); } else if (held.Remove(key)) up.Add(key);
        }

        public static void SetTouches(params Vector2[] positions) { touches = positions; }

        internal static void EndFrame() { down.Clear(); up.Clear(); }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>
        /// Unity smooths keyboard axes over several frames and reads the Input Manager's axis
        /// bindings, but here the value jumps straight to -1, 0 or 1 from the arrow keys alone, and
        /// any other axis name gives 0.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Vertical" ? Axis(KeyCode.UpArrow, KeyCode.DownArrow)
            : axisName == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow) : 0;

        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => new Touch { position = touches[index] };
    }

    public static class Screen {
        public static int width = 1080;
    }

    // Kept as JSON in persistentDataPath; each value carries its type letter. Written on every change.
    public static class PlayerPrefs {
        static string file;
        static Dictionary<string, string> data;

        static Dictionary<string, string> Data {
            get {
                // Unity keeps a single store per app, but this stub reloads from a different file
                // whenever persistentDataPath changes.
                string f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (f != file) {
                    file = f;
                    data = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
                }
                return data;
            }
        }

        static void Set(string key, string value) { Data[key] = value; Save(); }

        static string Get(string key, char type) => Data.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }

        public static int GetInt(string key, int defaultValue) {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;

        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save() {
            Dictionary<string, string> d = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(d));
        }
    }

    public static class Resources {
        public static Object Load(string path) {
            // Only a .txt file under the Resources folder beside the running program is found, and
            // it always comes back as a TextAsset, unlike Unity, which loads any asset type built
            // into Resources; a missing file gives null.
            string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(f) ? new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } : null;
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork }

    public enum ThreadPriority { Low }

    public static class Application {
        public static string version = "1.0";
        public static string bundleIdentifier = "com.standin.game";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        public static ThreadPriority backgroundLoadingPriority;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-standin-data");
        public static string lastURL;
        public static bool QuitRequested;

        public static void OpenURL(string url) {
            lastURL = url;
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit() { QuitRequested = true; }
    }
}
