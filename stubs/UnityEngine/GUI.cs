// Stand-in for the Unity engine's immediate-mode GUI (headless): nothing is drawn; the Player's `gui` and `input` commands press buttons and fill fields by label.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyle() { }
        /// <summary>
        /// This copies only the font, size, style and alignment, so wordWrap stays false and normal
        /// gets a fresh state. Unity's copy constructor copies every setting of the source style.
        /// </summary>
        public GUIStyle(GUIStyle other) { font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; }
        /// <summary>
        /// Any name gives a new blank style here, and the name is ignored. Unity instead looks the
        /// name up among the styles of the current GUI.skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.white;
        public Texture2D background { get; set; }
    }

    public class GUISkin : Object
    {
        public Font font { get; set; }
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle textArea { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }

    public static class GUI
    {
        static readonly Queue<string> buttons = new Queue<string>();
        static readonly Queue<string> fields = new Queue<string>();
        /// <summary>The labels and texts drawn in the last frame, for the Player's `show`.</summary>
        public static readonly List<string> Drawn = new List<string>();
        static readonly List<string> drawing = new List<string>();

        static readonly GUISkin defaultSkin = new GUISkin();
        static GUISkin current = defaultSkin;
        /// <summary>As in Unity, setting no skin (null, or one destroyed with its scene) gives the default skin.</summary>
        public static GUISkin skin { get { return current == null ? defaultSkin : current; } set { current = value; } }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static bool changed { get; set; }

        /// <summary>The next button or toggle drawn with this label is pressed.</summary>
        public static void PressNext(string label) { buttons.Enqueue(label); }
        /// <summary>The next text field drawn gets this text.</summary>
        public static void TypeNext(string text) { fields.Enqueue(text); }

        internal static void BeginFrame() { drawing.Clear(); caption = null; }
        internal static void EndFrame() { Drawn.Clear(); Drawn.AddRange(drawing); }

        /// <summary>The last label drawn: an image button is also known by it, as a person reads the name under an icon.</summary>
        static string caption;

        internal static bool Pressed(string label, string alsoKnownAs = null)
        {
            if (label != null) drawing.Add("[" + label + "]");
            if (!enabled || label == null || buttons.Count == 0 || (buttons.Peek() != label && buttons.Peek() != alsoKnownAs)) return false;
            buttons.Dequeue();
            changed = true;
            return true;
        }
        internal static string Field(string text)
        {
            if (fields.Count > 0) { changed = true; text = fields.Dequeue(); }
            drawing.Add("field: " + text);
            return text;
        }
        internal static void Shown(string text) { if (!string.IsNullOrEmpty(text)) drawing.Add(text); }

        public static void Label(Rect r, string text) { Shown(text); caption = text; }
        public static void Label(Rect r, string text, GUIStyle style) { Shown(text); }
        public static void Label(Rect r, Texture image) { }
        public static void Label(Rect r, GUIContent content) { Shown(content.text); }
        public static void Label(Rect r, GUIContent content, GUIStyle style) { Shown(content.text); }
        public static void Box(Rect r, string text) { Shown(text); }
        public static void Box(Rect r, string text, GUIStyle style) { Shown(text); }
        public static void Box(Rect r, Texture image) { }
        public static void Box(Rect r, GUIContent content) { Shown(content.text); }
        public static void DrawTexture(Rect r, Texture image) { }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { }
        public static bool Button(Rect r, string text) { return Pressed(text); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Pressed(text); }
        public static bool Button(Rect r, Texture image) { return Pressed(image != null ? image.name : null, caption); }
        public static bool Button(Rect r, Texture image, GUIStyle style) { return Pressed(image != null ? image.name : null, caption); }
        public static bool Button(Rect r, GUIContent content) { return Pressed(content.text); }
        public static bool Button(Rect r, GUIContent content, GUIStyle style) { return Pressed(content.text); }
        /// <summary>
        /// This returns true only once for each queued press, as Button does. Unity's RepeatButton
        /// keeps returning true on every frame while the mouse is held down on it.
        /// </summary>
        public static bool RepeatButton(Rect r, string text) { return Pressed(text); }
        public static bool Toggle(Rect r, bool value, string text) { return Pressed(text) ? !value : value; }
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return Toggle(r, value, text); }
        public static string TextField(Rect r, string text) { return Field(text); }
        /// <summary>
        /// maxLength is ignored here, so a queued text longer than it comes back whole. Unity keeps
        /// the field's text within that length.
        /// </summary>
        public static string TextField(Rect r, string text, int maxLength) { return Field(text); }
        public static string TextField(Rect r, string text, GUIStyle style) { return Field(text); }
        public static string TextArea(Rect r, string text) { return Field(text); }
        public static string TextArea(Rect r, string text, GUIStyle style) { return Field(text); }
        public static float HorizontalSlider(Rect r, float value, float left, float right) { return value; }
        public static float VerticalSlider(Rect r, float value, float top, float bottom) { return value; }
        public static void BeginGroup(Rect r) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) { return scroll; }
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect r, WindowFunction func, string text) { Shown(text); func(id); return r; }
        public static Rect ModalWindow(int id, Rect r, WindowFunction func, string text) { return Window(id, r, func, text); }
        public static void DragWindow() { }
        public static void DragWindow(Rect r) { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public delegate void WindowFunction(int id);
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
}
