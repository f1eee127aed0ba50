// Engine stand-in for Unity: time, input, screen, application, log, player prefs, resources and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time { get { return (float)now; } }
        /// <summary>
        /// deltaTime is set to Engine.FrameTime on every frame, unlike Unity, where it is the real
        /// time the last frame took.
        /// </summary>
        public static float deltaTime { get; private set; } = Engine.FrameTime;
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            now += dt;
            timeSinceLevelLoad += dt;
        }

        internal static void Reset() { now = 0; frameCount = 0; timeSinceLevelLoad = 0; }
    }

    public enum KeyCode { Space, Escape, Keypad1, Keypad2, Keypad3, Keypad8 }

    /// <summary>Keys and touches are set by the host for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseDown;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 can report a press here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void Touch(Vector3 screenPoint) { mousePosition = screenPoint; mouseDown = true; }
        internal static void Clear() { keysDown.Clear(); mouseDown = false; }
    }

    public static class Screen
    {
        public static int width = 540;
        public static int height = 960;
        /// <summary>
        /// The fullscreen argument is ignored, unlike Unity.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Fixed values: never the editor and always a Linux player, whatever machine runs it.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>Set by Quit: the host ends.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>PERSISTENT_DATA_PATH overrides the default folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VendingMachine");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Kept in a file under persistentDataPath, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (values != null && path == file) return values;
                values = new Dictionary<string, string>();
                file = path;
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            // Each Set rewrites the whole file at once, whereas Unity writes player prefs to disk
            // on Save or at quit.
            File.WriteAllLines(file, lines);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue; }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }

        /// <summary>The host registers a prefab under its name; it leaves the scene and never wakes.</summary>
        public static void Register(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
                Engine.objects.Remove(t.gameObject);
            }
            assets[prefab.name] = prefab;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        internal int sceneIndex;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are registered by index by the host, each with the code that builds it.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static Scene activeScene;
        static AsyncOperation loading;

        public static void Register(int index, string name, Action build) { scenes[index] = (name, build); }

        public static Scene GetActiveScene() { return activeScene; }

        /// <summary>
        /// Switches scene within this call, unlike Unity, whose LoadScene finishes on the next
        /// frame.
        /// </summary>
        public static void LoadScene(int index)
        {
            activeScene = new Scene { name = scenes[index].name };
            Time.timeSinceLevelLoad = 0;
            Engine.LoadScene(scenes[index].build);
        }

        /// <summary>The progress climbs to 0.9 over frames and waits there for allowSceneActivation.</summary>
        public static AsyncOperation LoadSceneAsync(int index)
        {
            loading = new AsyncOperation { sceneIndex = index };
            return loading;
        }

        internal static void Tick()
        {
            // Progress rises by a fixed 0.05 per frame up to 0.9, unlike Unity, where it follows
            // the real loading work.
            if (loading != null) loading.progress = Math.Min(0.9f, loading.progress + 0.05f);
        }

        internal static void SwitchIfReady()
        {
            if (loading == null || !loading.allowSceneActivation || loading.progress < 0.9f) return;
            AsyncOperation op = loading;
            loading = null;
            LoadScene(op.sceneIndex);
            op.progress = 1;
            op.isDone = true;
        }

        internal static void Reset() { loading = null; activeScene = new Scene(); }
    }
}
