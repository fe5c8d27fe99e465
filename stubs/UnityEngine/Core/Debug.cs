// Stand-in for the Unity engine (headless): Debug (log lines to standard output) and Random (seedable xorshift).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// This is fixed false in this stub, whereas Unity gives true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }
        static void Write(LogType t, string msg, string stack = "")
        {
            string prefix = t == LogType.Log ? "" : t == LogType.Warning ? "[Warning] " : t == LogType.Exception ? "[Exception] " : t == LogType.Assert ? "[Assert] " : "[Error] ";
            Console.Out.WriteLine(prefix + msg);
            Application.RaiseLog(msg, stack, t);
        }
        static string Str(object o) => o == null ? "Null" : o.ToString();
        public static void Log(object message) => Write(LogType.Log, Str(message));
        /// <summary>
        /// The context object is ignored here; in the Unity Editor it marks which object the
        /// console entry belongs to.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace, exception.StackTrace);
        public static void LogAssertion(object message) => Write(LogType.Assert, Str(message));
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// This does nothing here, whereas Unity pauses the Editor.
        /// </summary>
        public static void Break() { }
        public static void DebugBreak() { }
        public static void ClearDeveloperConsole() { }
    }

    /// <summary>Unity-style xorshift128 generator; deterministic (seed 0 at start and after HeadlessLoop.Reset).</summary>
    public static class Random
    {
        [Serializable] public struct State { internal uint s0, s1, s2, s3; }
        static State s;
        static Random() { InitState(0); }
        public static void InitState(int seed)
        {
            s.s0 = (uint)seed; s.s1 = s.s0 * 1812433253u + 1u; s.s2 = s.s1 * 1812433253u + 1u; s.s3 = s.s2 * 1812433253u + 1u;
        }
        static uint Next()
        {
            uint t = s.s0 ^ (s.s0 << 11);
            s.s0 = s.s1; s.s1 = s.s2; s.s2 = s.s3;
            s.s3 = s.s3 ^ (s.s3 >> 19) ^ t ^ (t >> 8);
            return s.s3;
        }
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : (int)(min + (long)(Next() % (uint)((long)max - min)));
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * (float)Math.PI), r = (float)Math.Sqrt(1f - z * z);
                return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
            }
        }
    }
}
