// Stand-in for the Unity engine (headless): Application, Screen, SystemInfo, Caching.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English, German, Japanese, Korean, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string s_data;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string msg, string stack, LogType t) { try { logMessageReceived?.Invoke(msg, stack, t); } catch { } }

        /// <summary>Player hook: the folder for persistentDataPath (default: "data" beside the executable).</summary>
        public static void SetPersistentDataPath(string dir) { s_data = Path.GetFullPath(dir); }
        public static string persistentDataPath
        {
            get { if (s_data == null) s_data = Path.Combine(AppContext.BaseDirectory, "data"); Directory.CreateDirectory(s_data); return s_data.Replace('\\', '/'); }
        }
        /// <summary>
        /// Here this is the executable's own folder; a Unity desktop player gives its separate data
        /// folder instead.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/');
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets").Replace('\\', '/');
        public static RuntimePlatform platform { get; set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Fixed to English unless set; Unity reports the operating system's language and has no
        /// setter.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool runInBackground { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { Debug.Log("Application.Quit"); HeadlessLoop.Quit = true; }
        /// <summary>
        /// Only logs here; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; set; } = 160f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The new size applies at once here; Unity applies it when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }
    public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
    }
}
