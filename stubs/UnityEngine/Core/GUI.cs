// Stand-in for the Unity engine (headless): IMGUI (GUI, GUIStyle, GUISkin); draws nothing, records what is shown.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0 }

    public class GUIStyle
    {
        public Font font; public int fontSize; public FontStyle fontStyle;
        public GUIStyle() { }
    }
    public sealed class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle label = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle();
    }

    /// <summary>Immediate-mode GUI, headless: Label/Button/... record "Kind: text" lines in <see cref="Drawn"/> each frame;
    /// a Button (or Toggle, Toolbar entry) returns true in the frame after the Player called <see cref="Click"/> with its text.</summary>
    public static class GUI
    {
        /// <summary>What OnGUI showed in the last frame, one "Kind: text" line per control.</summary>
        public static readonly List<string> Drawn = new List<string>();
        static readonly List<string> s_building = new List<string>();
        static readonly HashSet<string> s_clicks = new HashSet<string>(), s_active = new HashSet<string>(), s_used = new HashSet<string>();
        static readonly Dictionary<string, object> s_afterLabel = new Dictionary<string, object>();

        /// <summary>Player hook: clicks the control showing that text in the next frame's OnGUI.</summary>
        public static void Click(string text) => s_clicks.Add(text ?? "");
        /// <summary>Player hook: in the next frame, the HorizontalSlider (a float) or TextField (a string) drawn right after a Label
        /// starting with <paramref name="label"/> returns <paramref name="value"/>, as a drag or typing would.</summary>
        public static void SetAfterLabel(string label, object value) => s_afterLabel[label ?? ""] = value;

        internal static void BeginFrame()
        {
            s_building.Clear(); s_active.Clear(); s_used.Clear();
            s_active.UnionWith(s_clicks); s_clicks.Clear();
            changed = false;
        }
        internal static void BeginCall() { changed = false; color = backgroundColor = contentColor = Color.white; enabled = true; s_skin = null; matrix = Matrix4x4.identity; }
        internal static void EndFrame() { Drawn.Clear(); Drawn.AddRange(s_building); s_afterLabel.Clear(); }
        internal static void ResetAll() { Drawn.Clear(); s_building.Clear(); s_clicks.Clear(); s_active.Clear(); s_used.Clear(); s_afterLabel.Clear(); changed = false; color = backgroundColor = contentColor = Color.white; enabled = true; }
        static void Rec(string kind, string text) => s_building.Add(kind + ": " + text);
        static object AfterLabel()
        {
            string last = s_building.Count > 0 ? s_building[s_building.Count - 1] : "";
            foreach (var kv in s_afterLabel)
                if (enabled && last.StartsWith("Label: " + kv.Key)) { s_afterLabel.Remove(kv.Key); changed = true; return kv.Value; }
            return null;
        }
        static bool Hit(string text) { text = text ?? ""; if (!enabled || !s_active.Contains(text) || !s_used.Add(text)) return false; changed = true; return true; }

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool changed { get; set; }
        public static bool enabled { get; set; } = true;
        public static GUISkin skin { get => s_skin ?? (s_default ?? (s_default = ScriptableObject.CreateInstance<GUISkin>())); set => s_skin = value; }
        static GUISkin s_skin, s_default;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) => Rec("Label", text);
        public static void Box(Rect position, string text) => Rec("Box", text);

        public static bool Button(Rect position, string text) { Rec("Button", text); return Hit(text); }
        public static bool Button(Rect position, Texture image) => Button(position, image ? image.name : "");

        public static bool Toggle(Rect position, bool value, string text) { Rec("Toggle", (value ? "[x] " : "[ ] ") + text); return Hit(text?.Split('\r', '\n')[0]) ? !value : value; } // clicked by its label's first line

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            for (int i = 0; i < texts.Length; i++) { Rec(i == selected ? "Toolbar*" : "Toolbar", texts[i]); if (Hit(texts[i])) selected = i; }
            return selected;
        }

        public static string TextField(Rect position, string text)
        {
            text = AfterLabel() as string ?? text ?? "";
            Rec("TextField", text);
            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (AfterLabel() is float set) value = Mathf.Lerp(leftValue, rightValue, set); // a drag to SET of the way from left to right
            Rec("Slider", value.ToString("0.###"));
            return value;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
    }
}
