// Stand-in for Unity's immediate-mode GUI class. Nothing is drawn; controls return what the player asked for through the PUBLIC stand-in API below
// (members named standIn*): a click queued by label makes the next Button/Toggle/Toolbar drawn with that label answer it on the next OnGUI pass,
// a text queued for a field comes back from the next TextField/TextArea/slider with that name or label, and every control drawn is recorded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        // ---- stand-in state -------------------------------------------------------------------------------------------
        private static readonly List<string> ourPendingClicks = new List<string>();
        private static readonly List<KeyValuePair<string, string>> ourPendingTexts = new List<KeyValuePair<string, string>>();
        private static List<string> ourDrawn = new List<string>();
        private static List<string> ourLastDrawn;
        private static string ourLastLabel;
        private static string ourNextControlName;
        private static string ourFocusedControl = string.Empty;
        private static int ourFieldIndex;
        private static int ourGroupDepth;
        private const int MaxRecorded = 20000;

        private static Color ourColor = Color.white;
        private static Color ourBackgroundColor = Color.white;
        private static Color ourContentColor = Color.white;
        private static bool ourEnabled = true;
        private static GUISkin ourSkin;

        // PUBLIC stand-in API: queues a click on the control labelled so (exact text, or the same once trimmed).
        // The next GUI.Button / GUILayout.Button / Toggle / Toolbar / SelectionGrid drawn with that label during OnGUI answers it.
        public static void standInClick(string label)
        {
            if (label == null) throw new ArgumentNullException("label");
            ourPendingClicks.Add(label);
        }

        // PUBLIC stand-in API: the player types into a field. The key is the field's control name (GUI.SetNextControlName),
        // or the text of the last Label drawn before it (trimmed, a trailing ':' ignored), or "#N" for the N-th field (0-based)
        // drawn in a pass. The next TextField/TextArea (or HorizontalSlider/VerticalSlider, parsed as a number) that matches returns it once.
        public static void standInSetText(string controlLabelOrName, string text)
        {
            if (controlLabelOrName == null) throw new ArgumentNullException("controlLabelOrName");
            ourPendingTexts.Add(new KeyValuePair<string, string>(controlLabelOrName, text ?? string.Empty));
        }

        // PUBLIC stand-in API: the player calls this before the OnGUI calls of a frame.
        public static void standInBeginPass()
        {
            ourDrawn = new List<string>();
            ourLastLabel = null;
            ourNextControlName = null;
            ourFieldIndex = 0;
            ourGroupDepth = 0;
            GUILayout.StandInReset();
        }

        // PUBLIC stand-in API: the player calls this after the OnGUI calls of a frame. Clicks and texts no control took are
        // dropped (a click on a button that is no longer drawn does nothing); their labels are returned so the player can say so.
        public static List<string> standInEndPass()
        {
            List<string> unmatched = new List<string>();
            foreach (string c in ourPendingClicks) unmatched.Add("click: " + c);
            foreach (KeyValuePair<string, string> t in ourPendingTexts) unmatched.Add("text for: " + t.Key);
            ourPendingClicks.Clear();
            ourPendingTexts.Clear();
            if (ourGroupDepth != 0 || GUILayout.StandInDepth() != 0)
                Debug.LogError("GUI Error: Begin/End calls are unbalanced in OnGUI (groups " + ourGroupDepth + ", layout " + GUILayout.StandInDepth() + ")");
            ourLastDrawn = ourDrawn;
            ourDrawn = new List<string>();
            return unmatched;
        }

        // PUBLIC stand-in API: what the last finished OnGUI pass drew, one line a control, e.g. "Button: Save Tween",
        // "Label: Name: ", "TextField: Test", "Toggle[x]: Snap". Before any pass has finished, what the current one drew so far.
        public static List<string> standInDrawnLabels()
        {
            return new List<string>(ourLastDrawn ?? ourDrawn);
        }

        // PUBLIC stand-in API: clicks and texts still waiting for their control.
        public static List<string> standInPending()
        {
            List<string> res = new List<string>();
            foreach (string c in ourPendingClicks) res.Add("click: " + c);
            foreach (KeyValuePair<string, string> t in ourPendingTexts) res.Add("text for: " + t.Key + " = " + t.Value);
            return res;
        }

        internal static void StandInRecord(string kind, string text)
        {
            if (ourDrawn.Count >= MaxRecorded) ourDrawn.RemoveAt(0);
            ourDrawn.Add(kind + ": " + (text ?? string.Empty));
        }

        private static string Norm(string s)
        {
            return s == null ? string.Empty : s.Trim();
        }

        internal static bool StandInTakeClick(string label)
        {
            if (!ourEnabled || label == null) return false;
            int found = ourPendingClicks.IndexOf(label);
            if (found < 0)
            {
                string n = Norm(label);
                for (int i = 0; i < ourPendingClicks.Count && found < 0; i++)
                    if (Norm(ourPendingClicks[i]) == n) found = i;
            }
            if (found < 0) return false;
            ourPendingClicks.RemoveAt(found);
            changed = true;
            return true;
        }

        // Which of the labels the next pending click names, or -1.
        internal static int StandInTakeClick(string[] labels)
        {
            if (!ourEnabled || labels == null) return -1;
            for (int c = 0; c < ourPendingClicks.Count; c++)
            {
                for (int i = 0; i < labels.Length; i++)
                {
                    if (labels[i] != null && (labels[i] == ourPendingClicks[c] || Norm(labels[i]) == Norm(ourPendingClicks[c])))
                    {
                        ourPendingClicks.RemoveAt(c);
                        changed = true;
                        return i;
                    }
                }
            }
            return -1;
        }

        internal static void StandInLabelDrawn(string text)
        {
            ourLastLabel = text;
        }

        internal static string StandInTakeControlName()
        {
            string n = ourNextControlName;
            ourNextControlName = null;
            return n;
        }

        private static string LabelKey(string s)
        {
            string n = Norm(s);
            if (n.EndsWith(":")) n = n.Substring(0, n.Length - 1).TrimEnd();
            return n;
        }

        // A text the player set for this field (name, last label or index), or null.
        internal static string StandInTakeText(string controlName)
        {
            int index = ourFieldIndex++;
            if (!ourEnabled) return null;
            for (int i = 0; i < ourPendingTexts.Count; i++)
            {
                string key = ourPendingTexts[i].Key;
                bool match = (controlName != null && key == controlName)
                    || (ourLastLabel != null && LabelKey(key) == LabelKey(ourLastLabel) && LabelKey(key).Length > 0)
                    || key == "#" + index.ToString(CultureInfo.InvariantCulture);
                if (match)
                {
                    string text = ourPendingTexts[i].Value;
                    ourPendingTexts.RemoveAt(i);
                    changed = true;
                    return text;
                }
            }
            return null;
        }

        internal static string StandInText(GUIContent content)
        {
            return content == null ? string.Empty : (content.text ?? string.Empty);
        }

        internal static string StandInTextField(string text, int maxLength, string kind)
        {
            string name = StandInTakeControlName();
            string typed = StandInTakeText(name);
            string res = typed ?? text ?? string.Empty;
            if (maxLength >= 0 && res.Length > maxLength) res = res.Substring(0, maxLength);
            StandInRecord(kind, res);
            return res;
        }

        internal static float StandInSlider(float value, float leftValue, float rightValue, string kind)
        {
            string name = StandInTakeControlName();
            string typed = StandInTakeText(name);
            float res = value;
            float parsed;
            if (typed != null && float.TryParse(typed, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) res = parsed;
            float lo = Math.Min(leftValue, rightValue), hi = Math.Max(leftValue, rightValue);
            res = Math.Max(lo, Math.Min(hi, res));
            StandInRecord(kind, res.ToString(CultureInfo.InvariantCulture));
            return res;
        }

        internal static bool StandInToggle(bool value, string label)
        {
            StandInTakeControlName();
            bool res = StandInTakeClick(label) ? !value : value;
            StandInRecord(res ? "Toggle[x]" : "Toggle[ ]", label);
            return res;
        }

        internal static int StandInSelection(int selected, string[] texts, string kind)
        {
            StandInTakeControlName();
            int clicked = StandInTakeClick(texts);
            int res = clicked >= 0 ? clicked : selected;
            StandInRecord(kind, texts == null ? string.Empty : string.Join(" | ", texts) + " (selected " + res + ")");
            return res;
        }

        internal static string[] StandInTexts(GUIContent[] contents)
        {
            if (contents == null) return null;
            string[] res = new string[contents.Length];
            for (int i = 0; i < res.Length; i++) res[i] = StandInText(contents[i]);
            return res;
        }

        // ---- Unity's GUI ----------------------------------------------------------------------------------------------
        public static Color color { get { return ourColor; } set { ourColor = value; } }

        public static Color backgroundColor { get { return ourBackgroundColor; } set { ourBackgroundColor = value; } }

        public static Color contentColor { get { return ourContentColor; } set { ourContentColor = value; } }

        public static bool enabled { get { return ourEnabled; } set { ourEnabled = value; } }

        public static bool changed { get; set; }

        public static int depth { get; set; }

        public static string tooltip { get; set; }

        public static Matrix4x4 matrix { get { return ourMatrix; } set { ourMatrix = value; } }
        private static Matrix4x4 ourMatrix = Matrix4x4.identity;

        public static GUISkin skin
        {
            get { if (ourSkin == null) ourSkin = GUISkin.StandInDefault(); return ourSkin; }
            set { ourSkin = value; }
        }

        public static void SetNextControlName(string name)
        {
            ourNextControlName = name;
        }

        public static string GetNameOfFocusedControl()
        {
            return ourFocusedControl;
        }

        public static void FocusControl(string name)
        {
            ourFocusedControl = name ?? string.Empty;
        }

        public static void FocusWindow(int windowID)
        {
        }

        public static void BringWindowToFront(int windowID)
        {
        }

        public static void DragWindow()
        {
        }

        public static void DragWindow(Rect position)
        {
        }

        public static void Label(Rect position, string text) { Label(position, new GUIContent(text), GUIStyle.none); }
        public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), GUIStyle.none); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, GUIStyle.none); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            StandInTakeControlName();
            string t = StandInText(content);
            StandInLabelDrawn(t);
            StandInRecord("Label", t);
        }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text), GUIStyle.none); }
        public static void Box(Rect position, GUIContent content) { Box(position, content, GUIStyle.none); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            StandInTakeControlName();
            StandInRecord("Box", StandInText(content));
        }

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), GUIStyle.none); }
        public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), GUIStyle.none); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, GUIStyle.none); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            StandInTakeControlName();
            string t = StandInText(content);
            StandInRecord("Button", t);
            return StandInTakeClick(t);
        }

        public static bool RepeatButton(Rect position, string text)
        {
            return Button(position, text);
        }

        public static bool Toggle(Rect position, bool value, string text) { return StandInToggle(value, text); }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return StandInToggle(value, StandInText(content)); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return StandInToggle(value, text); }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return StandInToggle(value, StandInText(content)); }

        public static int Toolbar(Rect position, int selected, string[] texts) { return StandInSelection(selected, texts, "Toolbar"); }
        public static int Toolbar(Rect position, int selected, GUIContent[] contents) { return StandInSelection(selected, StandInTexts(contents), "Toolbar"); }
        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) { return StandInSelection(selected, texts, "Toolbar"); }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return StandInSelection(selected, texts, "SelectionGrid"); }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return StandInSelection(selected, StandInTexts(content), "SelectionGrid"); }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return StandInSelection(selected, texts, "SelectionGrid"); }

        public static string TextField(Rect position, string text) { return StandInTextField(text, -1, "TextField"); }
        public static string TextField(Rect position, string text, int maxLength) { return StandInTextField(text, maxLength, "TextField"); }
        public static string TextField(Rect position, string text, GUIStyle style) { return StandInTextField(text, -1, "TextField"); }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return StandInTextField(text, maxLength, "TextField"); }

        public static string TextArea(Rect position, string text) { return StandInTextField(text, -1, "TextArea"); }
        public static string TextArea(Rect position, string text, int maxLength) { return StandInTextField(text, maxLength, "TextArea"); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return StandInTextField(text, -1, "TextArea"); }
        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return StandInTextField(text, maxLength, "TextArea"); }

        public static string PasswordField(Rect position, string password, char maskChar) { return StandInTextField(password, -1, "PasswordField"); }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return StandInSlider(value, leftValue, rightValue, "HorizontalSlider");
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            return StandInSlider(value, leftValue, rightValue, "HorizontalSlider");
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
        {
            return StandInSlider(value, topValue, bottomValue, "VerticalSlider");
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
        }

        // The window function runs right away, as Unity runs it within the same pass.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return Window(id, clientRect, func, new GUIContent(text), GUIStyle.none);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
        {
            return Window(id, clientRect, func, content, GUIStyle.none);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return Window(id, clientRect, func, new GUIContent(text), style);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            StandInRecord("Window", StandInText(content));
            if (func != null) func(id);
            return clientRect;
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            return Window(id, clientRect, func, text);
        }

        public static void BeginGroup(Rect position) { ourGroupDepth++; }
        public static void BeginGroup(Rect position, string text) { ourGroupDepth++; }
        public static void BeginGroup(Rect position, GUIStyle style) { ourGroupDepth++; }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { ourGroupDepth++; }

        public static void EndGroup()
        {
            if (ourGroupDepth == 0) Debug.LogError("GUI Error: You are popping more GUIClips than you pushed.");
            else ourGroupDepth--;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            ourGroupDepth++;
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            ourGroupDepth++;
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            EndGroup();
        }

        public static void EndScrollView(bool handleScrollWheel)
        {
            EndGroup();
        }
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }
}
