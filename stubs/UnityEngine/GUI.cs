// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, Event). Nothing is drawn: each
// OnGUI pass records its labels, buttons, toggles, sliders and text fields for the console screen. A click typed at
// the console makes that button return true (or that toggle flip, or that grid cell be chosen) in the next pass;
// typed text goes into the text field named by GUI.SetNextControlName or, failing that, by the label before it, and a
// typed number into the slider after its label.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public sealed class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public void Use() { type = EventType.Used; }
    }

    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(""); } }
        public string text { get; set; }
        public string tooltip { get; set; }
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle(); } }

        public GUIStyleState normal { get; set; }
        public RectOffset margin { get; set; }
        public RectOffset padding { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool stretchWidth { get; set; }
        public bool stretchHeight { get; set; }

        public GUIStyle()
        {
            normal = new GUIStyleState { textColor = Color.white };
            margin = new RectOffset();
            padding = new RectOffset();
        }

        public GUIStyle(GUIStyle other) : this()
        {
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
        }

        // A fixed-width font: each character is half the font size wide.
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 12;
            string[] lines = (content.text ?? "").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * size * 0.5f + padding.horizontal, lines.Length * size * 1.25f + padding.vertical);
        }

        public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
    }

    public sealed class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle box = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal readonly string Kind;
        internal readonly float Value;
        internal GUILayoutOption(string kind, float value) { Kind = kind; Value = value; }
    }

    public static class GUIUtility
    {
        // Non-public, as in the engine: the framework reaches it by reflection.
        static string systemCopyBuffer { get; set; }
    }

    // What the last OnGUI pass showed, and what the console asked of the next one.
    internal static class GUIRecorder
    {
        internal class Control
        {
            public string Kind;
            public string Name;
            public string Text;
            public bool Enabled;
        }

        static List<Control> _pass = new List<Control>();
        internal static List<Control> LastPass = new List<Control>();
        static string _lastLabel;
        static string _nextName;
        static readonly HashSet<string> _clicks = new HashSet<string>();
        static readonly Dictionary<string, string> _typed = new Dictionary<string, string>();

        internal static void BeginPass()
        {
            _pass = new List<Control>();
            _lastLabel = null;
            GUI.color = Color.white;
            GUI.enabled = true;
            Event.current = new Event { type = EventType.Repaint };
        }

        internal static void EndPass()
        {
            LastPass = _pass;
            Event.current = null;
            _clicks.Clear();
        }

        internal static void Label(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            _lastLabel = text;
            Add("GUI Label", null, text);
        }

        static Control Add(string kind, string name, string text)
        {
            Control control = new Control { Kind = kind, Name = name, Text = text, Enabled = GUI.enabled };
            _pass.Add(control);
            return control;
        }

        internal static bool Button(string kind, string label)
        {
            Add(kind, null, label);
            return GUI.enabled && _clicks.Remove(label);
        }

        internal static string TextField(string kind, string value, string shown)
        {
            string name = _nextName ?? _lastLabel ?? "field" + _pass.Count(c => c.Kind == kind);
            _nextName = null;
            string typed;
            if (GUI.enabled && _typed.TryGetValue(name, out typed))
            {
                _typed.Remove(name);
                value = typed;
                shown = kind == "GUI PasswordField" ? new string('*', typed.Length) : typed;
            }
            Add(kind, name, shown);
            return value;
        }

        internal static float Slider(float value)
        {
            string typed;
            float number;
            if (GUI.enabled && _lastLabel != null && _typed.Remove(_lastLabel, out typed)
                && float.TryParse(typed, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) value = number;
            Add("GUI Slider", _lastLabel, value.ToString("0.##", CultureInfo.InvariantCulture));
            return value;
        }

        internal static void SetNextName(string name) { _nextName = name; }

        internal static bool Click(string label)
        {
            if (!LastPass.Any(c => c.Name == null && c.Text == label && c.Kind != "GUI Label")) return false;
            _clicks.Add(label);
            return true;
        }

        internal static bool Type(string name, string text)
        {
            if (!LastPass.Any(c => c.Name == name)) return false;
            _typed[name] = text;
            return true;
        }

        internal static void Reset()
        {
            _pass = new List<Control>();
            LastPass = new List<Control>();
            _clicks.Clear();
            _typed.Clear();
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static readonly GUISkin _skin = new GUISkin();

        public static Color color { get; set; }
        public static Color backgroundColor { get; set; }
        public static Color contentColor { get; set; }
        public static bool enabled { get; set; }
        public static int depth { get; set; }
        public static GUISkin skin { get { return _skin; } set { } }

        public static void Label(Rect position, string text) { GUIRecorder.Label(text); }
        public static void Label(Rect position, string text, GUIStyle style) { GUIRecorder.Label(text); }
        public static void Label(Rect position, GUIContent content) { GUIRecorder.Label(content.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { GUIRecorder.Label(content.text); }
        public static void Box(Rect position, string text) { GUIRecorder.Label(text); }
        public static void Box(Rect position, string text, GUIStyle style) { GUIRecorder.Label(text); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { GUIRecorder.Label(content.text); }
        public static bool Button(Rect position, string text) { return GUIRecorder.Button("GUI Button", text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return GUIRecorder.Button("GUI Button", text); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return GUIRecorder.Button("GUI Toggle " + (value ? "[x]" : "[ ]"), text) ? !value : value;
        }

        public static string TextField(Rect position, string text) { return GUIRecorder.TextField("GUI TextField", text, text); }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return GUIRecorder.Slider(value); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void SetNextControlName(string name) { GUIRecorder.SetNextName(name); }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void DragWindow() { }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            GUIRecorder.Label(text);
            func(id);
            return clientRect;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandWidth", expand ? 1 : 0); }

        public static void Label(string text, params GUILayoutOption[] options) { GUIRecorder.Label(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Label(text); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUIRecorder.Label(content.text); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Label(content.text); }
        public static void Box(string text, params GUILayoutOption[] options) { GUIRecorder.Label(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUIRecorder.Button("GUI Button", text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Button("GUI Button", text); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return GUIRecorder.Button("GUI Toggle " + (value ? "[x]" : "[ ]"), text) ? !value : value;
        }

        public static string TextField(string text, params GUILayoutOption[] options) { return GUIRecorder.TextField("GUI TextField", text, text); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return GUIRecorder.TextField("GUI TextArea", text, text); }

        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options)
        {
            return GUIRecorder.TextField("GUI PasswordField", password, new string(maskChar, (password ?? "").Length));
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return GUIRecorder.Slider(value);
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            int chosen = selected;
            for (int i = 0; i < texts.Length; i++)
                if (GUIRecorder.Button(i == selected ? "GUI Grid [x]" : "GUI Grid [ ]", texts[i])) chosen = i;
            return chosen;
        }

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical,
            GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView() { }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            Vector2 size = style.CalcSize(content);
            foreach (GUILayoutOption option in options)
            {
                if (option.Kind == "width") size.x = option.Value;
                if (option.Kind == "height") size.y = option.Value;
            }
            return new Rect(0f, 0f, size.x, size.y);
        }
    }
}
