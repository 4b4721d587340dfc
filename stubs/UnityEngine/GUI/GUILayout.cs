// Stand-in for Unity's GUILayout: the same controls as GUI (see GUI's stand-in API: clicks by label, texts by field), with layout groups only counted.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Type
        {
            fixedWidth, fixedHeight, minWidth, maxWidth, minHeight, maxHeight, stretchWidth, stretchHeight, alignStart, alignMiddle, alignEnd, alignJustify, equalSize, spacing
        }

        internal readonly Type type;
        internal readonly object value;

        internal GUILayoutOption(Type type, object value)
        {
            this.type = type;
            this.value = value;
        }
    }

    public class GUILayout
    {
        private static int ourDepth;

        internal static void StandInReset()
        {
            ourDepth = 0;
        }

        internal static int StandInDepth()
        {
            return ourDepth;
        }

        private static void Push()
        {
            ourDepth++;
        }

        private static void Pop(string what)
        {
            if (ourDepth == 0) Debug.LogError("GUI Error: " + what + " without a matching Begin call.");
            else ourDepth--;
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Type.minHeight, minHeight); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Type.maxHeight, maxHeight); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1 : 0); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchHeight, expand ? 1 : 0); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(new Rect(), new GUIContent(text), GUIStyle.none); }
        public static void Label(Texture image, params GUILayoutOption[] options) { GUI.Label(new Rect(), new GUIContent(image), GUIStyle.none); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Label(new Rect(), content, GUIStyle.none); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(new Rect(), new GUIContent(text), style); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(new Rect(), content, style); }

        public static void Box(string text, params GUILayoutOption[] options) { GUI.Box(new Rect(), new GUIContent(text), GUIStyle.none); }
        public static void Box(GUIContent content, params GUILayoutOption[] options) { GUI.Box(new Rect(), content, GUIStyle.none); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(new Rect(), new GUIContent(text), style); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(new Rect(), new GUIContent(text), GUIStyle.none); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.Button(new Rect(), new GUIContent(image), GUIStyle.none); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Button(new Rect(), content, GUIStyle.none); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(new Rect(), new GUIContent(text), style); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(new Rect(), content, style); }

        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return Button(text, options); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.StandInToggle(value, text); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GUI.StandInToggle(value, GUI.StandInText(content)); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInToggle(value, text); }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInToggle(value, GUI.StandInText(content)); }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GUI.StandInSelection(selected, texts, "Toolbar"); }
        public static int Toolbar(int selected, GUIContent[] contents, params GUILayoutOption[] options) { return GUI.StandInSelection(selected, GUI.StandInTexts(contents), "Toolbar"); }
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInSelection(selected, texts, "Toolbar"); }

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.StandInSelection(selected, texts, "SelectionGrid"); }
        public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options) { return GUI.StandInSelection(selected, GUI.StandInTexts(contents), "SelectionGrid"); }
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInSelection(selected, texts, "SelectionGrid"); }

        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.StandInTextField(text, -1, "TextField"); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.StandInTextField(text, maxLength, "TextField"); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInTextField(text, -1, "TextField"); }
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInTextField(text, maxLength, "TextField"); }

        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.StandInTextField(text, -1, "TextArea"); }
        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUI.StandInTextField(text, maxLength, "TextArea"); }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInTextField(text, -1, "TextArea"); }

        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.StandInTextField(password, -1, "PasswordField"); }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return GUI.StandInSlider(value, leftValue, rightValue, "HorizontalSlider");
        }

        public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options)
        {
            return GUI.StandInSlider(value, topValue, bottomValue, "VerticalSlider");
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { Push(); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Push(); }
        public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { Push(); }
        public static void EndHorizontal() { Pop("EndHorizontal"); }

        public static void BeginVertical(params GUILayoutOption[] options) { Push(); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Push(); }
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { Push(); }
        public static void EndVertical() { Pop("EndVertical"); }

        public static void BeginArea(Rect screenRect) { Push(); }
        public static void BeginArea(Rect screenRect, string text) { Push(); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { Push(); }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { Push(); }
        public static void EndArea() { Pop("EndArea"); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { Push(); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { Push(); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { Push(); return scrollPosition; }
        public static void EndScrollView() { Pop("EndScrollView"); }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return GUI.Window(id, screenRect, func, text);
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.Window(id, screenRect, func, content);
        }
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent(string.Empty);

        public GUIContent() : this(string.Empty, null, string.Empty) { }
        public GUIContent(string text) : this(text, null, string.Empty) { }
        public GUIContent(Texture image) : this(string.Empty, image, string.Empty) { }
        public GUIContent(string text, Texture image) : this(text, image, string.Empty) { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image, string tooltip) : this(string.Empty, image, tooltip) { }

        public GUIContent(string text, Texture image, string tooltip)
        {
            this.text = text;
            this.image = image;
            this.tooltip = tooltip;
        }

        public GUIContent(GUIContent src)
        {
            text = src.text;
            image = src.image;
            tooltip = src.tooltip;
        }

        public string text { get; set; }

        public Texture image { get; set; }

        public string tooltip { get; set; }

        public override string ToString()
        {
            return text;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }

        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        private static GUIStyle ourNone;

        public GUIStyle()
        {
            name = string.Empty;
            normal = new GUIStyleState();
            hover = new GUIStyleState();
            active = new GUIStyleState();
            focused = new GUIStyleState();
            onNormal = new GUIStyleState();
            onHover = new GUIStyleState();
            onActive = new GUIStyleState();
            onFocused = new GUIStyleState();
            normal.textColor = Color.black;
            alignment = TextAnchor.UpperLeft;
            fontStyle = FontStyle.Normal;
            stretchWidth = true;
        }

        public GUIStyle(GUIStyle other) : this()
        {
            if (other == null) return;
            name = other.name;
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
            normal.textColor = other.normal.textColor;
            normal.background = other.normal.background;
        }

        public static GUIStyle none
        {
            get { if (ourNone == null) ourNone = new GUIStyle(); return ourNone; }
        }

        // As Unity: a style named by a string is looked up in the current skin.
        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.GetStyle(str);
        }

        public string name { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public TextClipping clipping { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; }
        public bool stretchHeight { get; set; }
        public GUIStyleState normal { get; set; }
        public GUIStyleState hover { get; set; }
        public GUIStyleState active { get; set; }
        public GUIStyleState focused { get; set; }
        public GUIStyleState onNormal { get; set; }
        public GUIStyleState onHover { get; set; }
        public GUIStyleState onActive { get; set; }
        public GUIStyleState onFocused { get; set; }

        private const float Padding = 4f;

        private float CharWidth { get { return (fontSize > 0 ? fontSize : 13) * 0.55f; } }

        public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.25f; } }

        // No font is rasterized: a line is as wide as its characters at an average glyph width (0.55 em), plus padding.
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content != null && content.text != null ? content.text : string.Empty;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            float w = fixedWidth > 0 ? fixedWidth : longest * CharWidth + Padding * 2;
            float h = fixedHeight > 0 ? fixedHeight : lines.Length * lineHeight + Padding;
            if (content != null && content.image != null)
            {
                w += content.image.width;
                h = Math.Max(h, content.image.height);
            }
            return new Vector2(w, h);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0) return fixedHeight;
            string text = content != null && content.text != null ? content.text : string.Empty;
            int perLine = Math.Max(1, (int)((width - Padding * 2) / CharWidth));
            int lines = 0;
            foreach (string l in text.Split('\n'))
                lines += wordWrap ? Math.Max(1, (l.Length + perLine - 1) / perLine) : 1;
            return lines * lineHeight + Padding;
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            minWidth = maxWidth = CalcSize(content).x;
        }

        public override string ToString()
        {
            return "GUIStyle '" + name + "'";
        }
    }

    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }

    public sealed class GUISkin : Object
    {
        private readonly Dictionary<string, GUIStyle> myStyles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUISkin()
        {
            box = Make("box");
            button = Make("button");
            toggle = Make("toggle");
            label = Make("label");
            textField = Make("textfield");
            textArea = Make("textarea");
            window = Make("window");
            horizontalSlider = Make("horizontalslider");
            horizontalSliderThumb = Make("horizontalsliderthumb");
            verticalSlider = Make("verticalslider");
            verticalSliderThumb = Make("verticalsliderthumb");
            horizontalScrollbar = Make("horizontalscrollbar");
            verticalScrollbar = Make("verticalscrollbar");
            scrollView = Make("scrollview");
            label.wordWrap = true;
            textArea.wordWrap = true;
            customStyles = new GUIStyle[0];
        }

        private GUIStyle Make(string styleName)
        {
            GUIStyle s = new GUIStyle();
            s.name = styleName;
            myStyles[styleName] = s;
            return s;
        }

        internal static GUISkin StandInDefault()
        {
            GUISkin skin = new GUISkin();
            skin.name = "GameSkin";
            return skin;
        }

        public Font font { get; set; }
        public GUIStyle box { get; set; }
        public GUIStyle button { get; set; }
        public GUIStyle toggle { get; set; }
        public GUIStyle label { get; set; }
        public GUIStyle textField { get; set; }
        public GUIStyle textArea { get; set; }
        public GUIStyle window { get; set; }
        public GUIStyle horizontalSlider { get; set; }
        public GUIStyle horizontalSliderThumb { get; set; }
        public GUIStyle verticalSlider { get; set; }
        public GUIStyle verticalSliderThumb { get; set; }
        public GUIStyle horizontalScrollbar { get; set; }
        public GUIStyle verticalScrollbar { get; set; }
        public GUIStyle scrollView { get; set; }
        public GUIStyle[] customStyles { get; set; }

        public GUIStyle FindStyle(string styleName)
        {
            if (styleName == null) return null;
            GUIStyle s;
            if (myStyles.TryGetValue(styleName, out s)) return s;
            if (customStyles != null)
                foreach (GUIStyle c in customStyles)
                    if (c != null && string.Equals(c.name, styleName, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        // As Unity: a missing style is reported and GUIStyle.none is used.
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s != null) return s;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return GUIStyle.none;
        }
    }

    public class GUIUtility
    {
        private static string ourCopyBuffer = string.Empty;
        private static int ourNextControlID = 1;

        // The clipboard, kept in memory.
        public static string systemCopyBuffer
        {
            get { return ourCopyBuffer; }
            set { ourCopyBuffer = value ?? string.Empty; }
        }

        public static int hotControl { get; set; }

        public static int keyboardControl { get; set; }

        public static int GetControlID(FocusType focus)
        {
            return ourNextControlID++;
        }

        public static int GetControlID(int hint, FocusType focus)
        {
            return ourNextControlID++;
        }

        public static Vector2 GUIToScreenPoint(Vector2 guiPoint)
        {
            return guiPoint;
        }

        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
        {
            return screenPoint;
        }

        public static void ExitGUI()
        {
        }
    }

    public enum FocusType
    {
        Native = 0,
        Keyboard = 1,
        Passive = 2
    }
}
