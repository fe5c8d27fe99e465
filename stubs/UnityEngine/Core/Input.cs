// Stand-in for the Unity engine (headless): Input (keys, touches) fed by the Player's hooks.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_pressEv = new HashSet<KeyCode>(), s_releaseEv = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static Touch[] s_fingers = new Touch[0];
        static Touch[] s_touches = new Touch[0];
        static readonly Dictionary<int, Touch> s_prevTouches = new Dictionary<int, Touch>();

        // ---- Player hooks ----
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (s_held.Add(key)) s_pressEv.Add(key); }
            else if (s_held.Remove(key)) s_releaseEv.Add(key);
        }
        /// <summary>The fingers now on the screen (fingerId, position); phases and deltas are worked out each frame:
        /// a new finger is Began, a moved one Moved, else Stationary; a finger no longer given is Ended for one frame.</summary>
        public static void SetTouches(Touch[] touches) => s_fingers = touches ?? new Touch[0];

        internal static void BeginFrame()
        {
            s_down = new HashSet<KeyCode>(s_pressEv); s_up = new HashSet<KeyCode>(s_releaseEv);
            s_pressEv.Clear(); s_releaseEv.Clear();
            var list = new List<Touch>();
            foreach (var f in s_fingers)
            {
                var t = f;
                if (s_prevTouches.TryGetValue(f.fingerId, out var p))
                {
                    t.deltaPosition = f.position - p.position;
                    t.phase = t.deltaPosition.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
                    // tapCount is copied from the first frame of a touch, so it stays 1 for the
                    // whole touch, whereas Unity counts repeated quick taps.
                    t.tapCount = p.tapCount;
                }
                else { t.phase = TouchPhase.Began; t.deltaPosition = Vector2.zero; t.tapCount = 1; }
                // Pressure is fixed at 1 here, while Unity reports the measured pressure on
                // devices that support it and gives 1 only where pressure is not supported.
                t.deltaTime = HeadlessLoop.FrameTime; t.rawPosition = t.position; t.pressure = 1f; t.maximumPossiblePressure = 1f;
                list.Add(t);
            }
            foreach (var p in s_prevTouches.Values)
                if (!s_fingers.Any(f => f.fingerId == p.fingerId)) { var t = p; t.phase = TouchPhase.Ended; t.deltaPosition = Vector2.zero; list.Add(t); }
            s_prevTouches.Clear();
            foreach (var t in list) if (t.phase != TouchPhase.Ended) s_prevTouches[t.fingerId] = t;
            s_touches = list.ToArray();
        }
        internal static void ResetAll()
        {
            s_held.Clear(); s_pressEv.Clear(); s_releaseEv.Clear(); s_down.Clear(); s_up.Clear();
            s_fingers = new Touch[0]; s_touches = new Touch[0]; s_prevTouches.Clear();
        }

        // ---- keys ----
        public static bool GetKey(KeyCode key) => s_held.Contains(key) || s_down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);

        // ---- touches ----
        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];
    }
}
