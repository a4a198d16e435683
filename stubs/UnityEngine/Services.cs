// Engine stand-in (not Unity): the engine's static services (log, time, application, saved
// preferences, screen, resources, scenes) as the scripts use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogException(Exception e) { Write("Exception: ", e); }

        /// <summary>
        /// Writes the level into the text ("Error: " ahead of the message) and keeps each line in
        /// Host.Log; Unity keeps the log type apart from the message instead.
        /// </summary>
        static void Write(string level, object message)
        {
            string line = level + (message == null ? "Null" : message.ToString());
            Host.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static partial class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Host.FrameTime;
        public static float fixedDeltaTime { get; set; } = Host.FrameTime;
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static partial class Application
    {
        public static bool isPlaying { get { return true; } }

        /// <summary>The player runs as the Android build (the platform the project's settings serve).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only sets Host.QuitRequested and logs, unlike Unity, where Quit ends the player.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(levelName, SceneManagement.LoadSceneMode.Additive);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    /// <summary>Kept in a JSON file when the host names one (the example does), in memory otherwise (tests).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values = path != null && File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Saves to the file on each set, unlike Unity, which writes on Save or on quit. Ints are
        /// kept as text, so GetInt also parses a value set by SetString, where Unity gives the
        /// default.
        /// </summary>
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }

    public static partial class Host
    {
        /// <summary>Keeps PlayerPrefs in this file from now on, reading back what it holds.</summary>
        public static void UsePlayerPrefsFile(string path) { PlayerPrefs.Open(path); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads the files the project ships under src/Resources, copied beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : TextAsset
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                return (T)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName, false); }

        /// <summary>The scene is built at the next frame, then the operation is done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            Host.Post(() => { Host.LoadScene(sceneName, mode == LoadSceneMode.Additive); op.isDone = true; });
            return op;
        }
    }
}
