// Stand-in for Unity's immediate-mode GUI class. Nothing is drawn; controls return what the player asked for through the PUBLIC stand-in API below
// (members named standIn*): a click queued by label makes the next Button/Toggle drawn with that label answer it on the next OnGUI pass,
// a text queued for a field comes back from the next TextField with that label, and every control drawn is recorded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class GUI
    {
        // ---- stand-in state -------------------------------------------------------------------------------------------
        private static readonly List<string> ourPendingClicks = new List<string>();
        private static readonly List<KeyValuePair<string, string>> ourPendingTexts = new List<KeyValuePair<string, string>>();
        private static List<string> ourDrawn = new List<string>();
        private static List<string> ourLastDrawn;
        private static string ourLastLabel;
        private static int ourFieldIndex;
        private const int MaxRecorded = 20000;

        private static Color ourColor = Color.white;

        // PUBLIC stand-in API: queues a click on the control labelled so (exact text, or the same once trimmed).
        // The next GUI.Button / GUILayout.Button / Toggle drawn with that label during OnGUI answers it.
        public static void standInClick(string label)
        {
            if (label == null) throw new ArgumentNullException("label");
            ourPendingClicks.Add(label);
        }

        // PUBLIC stand-in API: the player types into a field. The key is the text of the last Label drawn before it (trimmed,
        // a trailing ':' ignored), or "#N" for the N-th field (0-based) drawn in a pass. The next TextField that matches returns it once.
        public static void standInSetText(string labelOrIndex, string text)
        {
            if (labelOrIndex == null) throw new ArgumentNullException("labelOrIndex");
            ourPendingTexts.Add(new KeyValuePair<string, string>(labelOrIndex, text ?? string.Empty));
        }

        // PUBLIC stand-in API: the player calls this before the OnGUI calls of a frame.
        public static void standInBeginPass()
        {
            ourDrawn = new List<string>();
            ourLastLabel = null;
            ourFieldIndex = 0;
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
            if (GUILayout.StandInDepth() != 0)
                Debug.LogError("GUI Error: Begin/End calls are unbalanced in OnGUI (layout " + GUILayout.StandInDepth() + ")");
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
            if (label == null) return false;
            int found = ourPendingClicks.IndexOf(label);
            if (found < 0)
            {
                string n = Norm(label);
                for (int i = 0; i < ourPendingClicks.Count && found < 0; i++)
                    if (Norm(ourPendingClicks[i]) == n) found = i;
            }
            if (found < 0) return false;
            ourPendingClicks.RemoveAt(found);
            return true;
        }

        internal static void StandInLabelDrawn(string text)
        {
            ourLastLabel = text;
        }

        private static string LabelKey(string s)
        {
            string n = Norm(s);
            if (n.EndsWith(":")) n = n.Substring(0, n.Length - 1).TrimEnd();
            return n;
        }

        // A text the player set for this field (last label or index), or null.
        internal static string StandInTakeText()
        {
            int index = ourFieldIndex++;
            for (int i = 0; i < ourPendingTexts.Count; i++)
            {
                string key = ourPendingTexts[i].Key;
                bool match = (ourLastLabel != null && LabelKey(key) == LabelKey(ourLastLabel) && LabelKey(key).Length > 0)
                    || key == "#" + index.ToString(CultureInfo.InvariantCulture);
                if (match)
                {
                    string text = ourPendingTexts[i].Value;
                    ourPendingTexts.RemoveAt(i);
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
            string typed = StandInTakeText();
            string res = typed ?? text ?? string.Empty;
            if (maxLength >= 0 && res.Length > maxLength) res = res.Substring(0, maxLength);
            StandInRecord(kind, res);
            return res;
        }

        internal static bool StandInToggle(bool value, string label)
        {
            bool res = StandInTakeClick(label) ? !value : value;
            StandInRecord(res ? "Toggle[x]" : "Toggle[ ]", label);
            return res;
        }

        // ---- Unity's GUI ----------------------------------------------------------------------------------------------
        public static Color color { get { return ourColor; } set { ourColor = value; } }

        public static void Label(Rect position, string text) { Label(position, new GUIContent(text), GUIStyle.none); }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            string t = StandInText(content);
            StandInLabelDrawn(t);
            StandInRecord("Label", t);
        }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text), GUIStyle.none); }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            StandInRecord("Box", StandInText(content));
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            string t = StandInText(content);
            StandInRecord("Button", t);
            return StandInTakeClick(t);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
