// Stand-in for the Unity engine (headless): Input (keys, mouse, touches, axes) fed by the Player's hooks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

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
        public TouchType type { get; set; }
        public float radius { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_pressEv = new HashSet<KeyCode>(), s_releaseEv = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static Vector3 s_mouse, s_prevMouse, s_mouseDelta;
        static Vector2 s_scroll, s_pendingScroll;
        static Touch[] s_fingers = new Touch[0];
        static Touch[] s_touches = new Touch[0];
        static readonly Dictionary<int, Touch> s_prevTouches = new Dictionary<int, Touch>();

        // ---- Player hooks ----
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (s_held.Add(key)) s_pressEv.Add(key); }
            else if (s_held.Remove(key)) s_releaseEv.Add(key);
        }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 position) => s_mouse = position;
        public static void SetMouseScroll(Vector2 delta) => s_pendingScroll += delta;
        /// <summary>The fingers now on the screen (fingerId, position); phases and deltas are worked out each frame:
        /// a new finger is Began, a moved one Moved, else Stationary; a finger no longer given is Ended for one frame.</summary>
        public static void SetTouches(Touch[] touches) => s_fingers = touches ?? new Touch[0];

        internal static void BeginFrame()
        {
            s_down = new HashSet<KeyCode>(s_pressEv); s_up = new HashSet<KeyCode>(s_releaseEv);
            s_pressEv.Clear(); s_releaseEv.Clear();
            s_mouseDelta = s_mouse - s_prevMouse; s_prevMouse = s_mouse;
            s_scroll = s_pendingScroll; s_pendingScroll = Vector2.zero;
            var list = new List<Touch>();
            foreach (var f in s_fingers)
            {
                var t = f;
                if (s_prevTouches.TryGetValue(f.fingerId, out var p))
                {
                    t.deltaPosition = f.position - p.position;
                    t.phase = t.deltaPosition.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
                    t.tapCount = p.tapCount;
                }
                else { t.phase = TouchPhase.Began; t.deltaPosition = Vector2.zero; t.tapCount = 1; }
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
            s_mouse = s_prevMouse = s_mouseDelta = Vector3.zero; s_scroll = s_pendingScroll = Vector2.zero;
            s_fingers = new Touch[0]; s_touches = new Touch[0]; s_prevTouches.Clear();
        }

        // ---- keys ----
        public static bool GetKey(KeyCode key) => s_held.Contains(key) || s_down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool anyKey => s_held.Count > 0 || s_down.Count > 0;
        public static bool anyKeyDown => s_down.Count > 0;
        public static string inputString => new string(s_down.Where(k => k >= KeyCode.Space && k <= KeyCode.Tilde).Select(k => (char)k).ToArray());

        static KeyCode KeyFromName(string name)
        {
            var n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= ' ' && n[0] <= '~' && Enum.IsDefined(typeof(KeyCode), (int)n[0])) return (KeyCode)n[0];
            if (n.StartsWith("[") && n.EndsWith("]") && n.Length == 3 && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow; case "down": return KeyCode.DownArrow; case "left": return KeyCode.LeftArrow; case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter; case "left ctrl": return KeyCode.LeftControl; case "right ctrl": return KeyCode.RightControl;
                case "left cmd": return KeyCode.LeftCommand; case "right cmd": return KeyCode.RightCommand; case "page up": return KeyCode.PageUp; case "page down": return KeyCode.PageDown;
            }
            if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out int m)) return KeyCode.Mouse0 + m;
            if (n.StartsWith("joystick button ") && int.TryParse(n.Substring(16), out int j)) return KeyCode.JoystickButton0 + j;
            if (Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- virtual buttons and axes (the default Input Manager set) ----
        static KeyCode[] ButtonKeys(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1, KeyCode.JoystickButton1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.JoystickButton2 };
                case "Jump": return new[] { KeyCode.Space, KeyCode.JoystickButton3 };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 };
                case "Cancel": return new[] { KeyCode.Escape, KeyCode.JoystickButton1 };
            }
            throw new ArgumentException("Input Button " + name + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
        }
        public static bool GetButton(string buttonName) => ButtonKeys(buttonName).Any(GetKey);
        public static bool GetButtonDown(string buttonName) => ButtonKeys(buttonName).Any(GetKeyDown);
        public static bool GetButtonUp(string buttonName) => ButtonKeys(buttonName).Any(GetKeyUp);
        static float Pair(KeyCode neg, KeyCode pos, KeyCode neg2, KeyCode pos2) => ((GetKey(pos) || GetKey(pos2)) ? 1f : 0f) - ((GetKey(neg) || GetKey(neg2)) ? 1f : 0f);
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D);
                case "Vertical": return Pair(KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W);
                case "Mouse X": return s_mouseDelta.x * 0.1f;
                case "Mouse Y": return s_mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return s_scroll.y * 0.1f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
        }
        /// <summary>As GetAxisRaw (no smoothing: the headless input is digital).</summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static void ResetInputAxes() { s_down.Clear(); s_up.Clear(); }
        public static string[] GetJoystickNames() => new string[0];

        // ---- mouse ----
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_mouse;
        public static Vector2 mouseScrollDelta => s_scroll;
        public static bool mousePresent => true;

        // ---- touches ----
        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Touch GetTouch(int index) => s_touches[index];
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 acceleration => Vector3.zero;
        public static bool compensateSensors { get; set; }
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
    }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
}
