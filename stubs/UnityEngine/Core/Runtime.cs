// Stand-in for UnityEngine's Time, Debug, Application, Screen, Cursor and Resources (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            unscaledTime += seconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// The context is ignored in this stub, whereas Unity uses it to link the message to that
        /// object.
        /// </summary>
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
        /// <summary>
        /// Nothing is drawn here, unlike Unity, which draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Application
    {
        static string persistent, streaming;
        static string Default(string sub)
        {
            string p = Path.Combine(Path.GetTempPath(), "UnityStandIn", sub);
            Directory.CreateDirectory(p);
            return p;
        }
        public static string persistentDataPath { get => persistent ??= Default("persistent"); set => persistent = value; }
        public static string streamingAssetsPath { get => streaming ??= Default("StreamingAssets"); set => streaming = value; }
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// This is fixed at true in this stub, whereas Unity reports false when code runs outside
        /// play mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>
        /// Here it only logs and sets Engine.QuitRequested; Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only a log line is written here; Unity opens the URL in the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions { get; set; } = DefaultResolutions();
        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }

        internal static Resolution[] DefaultResolutions() => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 2560, height = 1440 },
        };

        internal static void Reset()
        {
            width = 1920; height = 1080; fullScreen = true;
            resolutions = DefaultResolutions();
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        static bool InFolder(string assetPath, string folder)
        {
            folder = (folder ?? "").Trim('/');
            return folder.Length == 0 || assetPath == folder || assetPath.StartsWith(folder + "/");
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            assets.Where(a => InFolder(a.Key, path) && systemTypeInstance.IsInstanceOfType(a.Value)).Select(a => a.Value).ToArray();

        /// <summary>
        /// Only an exact key match is found here, after slashes are trimmed from the path.
        /// </summary>
        public static Object Load(string path, Type type) =>
            assets.Where(a => a.Key == path.Trim('/') && type.IsInstanceOfType(a.Value)).Select(a => a.Value).FirstOrDefault();
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese
    }
}
