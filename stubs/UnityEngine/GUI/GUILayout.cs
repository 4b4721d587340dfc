// Stand-in for Unity's GUILayout: the same controls as GUI (see GUI's stand-in API: clicks by label, texts by field), with layout groups only counted.
using System;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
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

        /// <summary>
        /// The option returned carries no width, and every layout call here ignores its options,
        /// while Unity limits the control's width.
        /// </summary>
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }

        /// <summary>
        /// Controls get an empty Rect and are only recorded, where Unity places them in the current
        /// layout group.
        /// </summary>
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(new Rect(), new GUIContent(text), GUIStyle.none); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(new Rect(), new GUIContent(text), style); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(new Rect(), new GUIContent(text), GUIStyle.none); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(new Rect(), new GUIContent(text), style); }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInToggle(value, text); }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.StandInToggle(value, GUI.StandInText(content)); }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.StandInTextField(text, maxLength, "TextField"); }

        public static void BeginArea(Rect screenRect) { Push(); }
        public static void EndArea() { Pop("EndArea"); }
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }

        public Texture image { get; set; }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class GUIStyle
    {
        private static GUIStyle ourNone;

        public GUIStyle()
        {
            name = string.Empty;
        }

        public static GUIStyle none
        {
            get { if (ourNone == null) ourNone = new GUIStyle(); return ourNone; }
        }

        public string name { get; set; }
        public int fontSize { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }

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

        public override string ToString()
        {
            return "GUIStyle '" + name + "'";
        }
    }

    public class GUIUtility
    {
        private static string ourCopyBuffer = string.Empty;

        // The clipboard, kept in memory.
        public static string systemCopyBuffer
        {
            // Unity reads and writes the operating system's clipboard here; this stub only keeps
            // the last string set, with null stored as empty.
            get { return ourCopyBuffer; }
            set { ourCopyBuffer = value ?? string.Empty; }
        }
    }
}
