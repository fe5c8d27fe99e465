// Stand-in for the Unity engine (headless): IMGUI (GUI, GUIStyle, GUIContent, GUISkin, Event); draws nothing, records what is shown.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }

    public class GUIContent
    {
        public string text; public Texture image; public string tooltip;
        public static GUIContent none => new GUIContent("");
        public GUIContent() { text = ""; }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; text = ""; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
        internal string Label => !string.IsNullOrEmpty(text) ? text : image ? image.name : "";
    }
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
    public class GUIStyleState { public Color textColor; public Texture2D background; }
    public class GUIStyle
    {
        public string name = "";
        public Font font; public int fontSize; public FontStyle fontStyle; public TextAnchor alignment;
        public bool wordWrap, richText, stretchWidth = true, stretchHeight;
        public float fixedWidth, fixedHeight; public ImagePosition imagePosition;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
        public RectOffset border = new RectOffset(), margin = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
        public Vector2 contentOffset;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; normal = other.normal; } }
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
        public static GUIStyle none => new GUIStyle();
        public float lineHeight => fontSize > 0 ? fontSize * 1.2f : 16f;
        public Vector2 CalcSize(GUIContent content) => new Vector2((content?.Label.Length ?? 0) * lineHeight * 0.5f + padding.horizontal, lineHeight + padding.vertical);
        public float CalcHeight(GUIContent content, float width) => lineHeight + padding.vertical;
    }
    public sealed class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle(),
            window = new GUIStyle(), horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle(), verticalSlider = new GUIStyle(), verticalSliderThumb = new GUIStyle(),
            horizontalScrollbar = new GUIStyle(), verticalScrollbar = new GUIStyle(), scrollView = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[0];
        public GUIStyle GetStyle(string styleName) => FindStyle(styleName) ?? new GUIStyle();
        public GUIStyle FindStyle(string styleName) => customStyles.FirstOrDefault(s => s != null && s.name == styleName);
    }

    public sealed class Event
    {
        public EventType type { get; set; } = EventType.Repaint;
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public int clickCount { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool command { get; set; }
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isMouse => type <= EventType.MouseDrag;
        public static Event current { get; set; } = new Event();
        public void Use() { type = EventType.Used; }
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";
        public static int GetControlID(FocusType focus) => 0;
        public static Vector2 GUIToScreenPoint(Vector2 p) => p;
        public static Vector2 ScreenToGUIPoint(Vector2 p) => p;
        public static void ExitGUI() { }
    }
    public enum FocusType { Passive = 2, Keyboard = 1 }

    /// <summary>Immediate-mode GUI, headless: Label/Button/... record "Kind: text" lines in <see cref="Drawn"/> each frame;
    /// a Button (or Toggle, Toolbar entry) returns true in the frame after the Player called <see cref="Click"/> with its text.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);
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
        public static int depth { get; set; }
        public static string tooltip { get; set; } = "";
        public static GUISkin skin { get => s_skin ?? (s_default ?? (s_default = ScriptableObject.CreateInstance<GUISkin>())); set => s_skin = value; }
        static GUISkin s_skin, s_default;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) => Rec("Label", text);
        public static void Label(Rect position, string text, GUIStyle style) => Rec("Label", text);
        public static void Label(Rect position, Texture image) => Rec("Label", image ? image.name : "");
        public static void Label(Rect position, Texture image, GUIStyle style) => Label(position, image);
        public static void Label(Rect position, GUIContent content) => Rec("Label", content?.Label);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Rec("Label", content?.Label);
        public static void Box(Rect position, string text) => Rec("Box", text);
        public static void Box(Rect position, string text, GUIStyle style) => Rec("Box", text);
        public static void Box(Rect position, Texture image) => Rec("Box", image ? image.name : "");
        public static void Box(Rect position, GUIContent content) => Rec("Box", content?.Label);
        public static void Box(Rect position, GUIContent content, GUIStyle style) => Rec("Box", content?.Label);
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend = true, float imageAspect = 0f) { }

        public static bool Button(Rect position, string text) { Rec("Button", text); return Hit(text); }
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text);
        public static bool Button(Rect position, Texture image) => Button(position, image ? image.name : "");
        public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, image);
        public static bool Button(Rect position, GUIContent content) => Button(position, content?.Label);
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Button(position, content?.Label);
        public static bool RepeatButton(Rect position, string text) => Button(position, text);
        public static bool RepeatButton(Rect position, string text, GUIStyle style) => Button(position, text);

        public static bool Toggle(Rect position, bool value, string text) { Rec("Toggle", (value ? "[x] " : "[ ] ") + text); return Hit(text?.Split('\r', '\n')[0]) ? !value : value; } // clicked by its label's first line
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => Toggle(position, value, text);
        public static bool Toggle(Rect position, bool value, GUIContent content) => Toggle(position, value, content?.Label);
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) => Toggle(position, value, content?.Label);
        public static bool Toggle(Rect position, bool value, Texture image) => Toggle(position, value, image ? image.name : "");

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            for (int i = 0; i < texts.Length; i++) { Rec(i == selected ? "Toolbar*" : "Toolbar", texts[i]); if (Hit(texts[i])) selected = i; }
            return selected;
        }
        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) => Toolbar(position, selected, texts);
        public static int Toolbar(Rect position, int selected, GUIContent[] contents) => Toolbar(position, selected, contents.Select(c => c?.Label).ToArray());
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => Toolbar(position, selected, texts);
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) => Toolbar(position, selected, texts);

        public static string TextField(Rect position, string text)
        {
            text = AfterLabel() as string ?? text ?? "";
            Rec("TextField", text);
            return text;
        }
        public static string TextField(Rect position, string text, int maxLength) { var r = TextField(position, text); return r.Length > maxLength && maxLength > 0 ? r.Substring(0, maxLength) : r; }
        public static string TextField(Rect position, string text, GUIStyle style) => TextField(position, text);
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => TextField(position, text, maxLength);
        public static string TextArea(Rect position, string text) => TextField(position, text);
        public static string TextArea(Rect position, string text, GUIStyle style) => TextField(position, text);
        public static string PasswordField(Rect position, string password, char maskChar) => TextField(position, password);

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (AfterLabel() is float set) value = set;
            Rec("Slider", value.ToString("0.###"));
            return value;
        }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) => HorizontalSlider(position, value, leftValue, rightValue);
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => HorizontalSlider(position, value, topValue, bottomValue);
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) => value;
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) => value;

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) => scrollPosition;
        public static void EndScrollView() { }
        public static void EndScrollView(bool handleScrollWheel) { }
        public static void BeginGroup(Rect position) { }
        public static void BeginGroup(Rect position, string text) => Rec("Group", text);
        public static void BeginGroup(Rect position, GUIStyle style) { }
        public static void EndGroup() { }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { Rec("Window", text); func?.Invoke(id); return clientRect; }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => Window(id, clientRect, func, text);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) => Window(id, clientRect, func, content?.Label);
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) => Window(id, clientRect, func, text);
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void BringWindowToFront(int windowID) { }
        public static void FocusWindow(int windowID) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() => "";
        public static void FocusControl(string name) { }
    }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
}
