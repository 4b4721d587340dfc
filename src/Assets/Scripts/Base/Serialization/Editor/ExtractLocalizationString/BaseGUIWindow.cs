/*
 * Immediate-mode GUI helpers that draw a button, toggle or label no wider than its style needs for
 * the given text or content. Each one measures the content with GUIStyle.CalcSize and passes that
 * width to GUILayout.MaxWidth.
 */
using UnityEngine;

namespace ni.ui
{    public class BaseGUIWindow : MonoBehaviour
    {
        public bool buttonClamped(string text, GUIStyle style)
        {
            return GUILayout.Button(text, style, GUILayout.MaxWidth(style.CalcSize(new GUIContent(text)).x));
        }

        public bool toggleClamped(bool state, string text, GUIStyle style)
        {
            return GUILayout.Toggle(state, text, style, GUILayout.MaxWidth(style.CalcSize(new GUIContent(text)).x));
        }

        public bool toggleClamped(bool state, GUIContent content, GUIStyle style, params GUILayoutOption[] par)
        {
            return GUILayout.Toggle(state, content, style, GUILayout.MaxWidth(style.CalcSize(content).x));
        }
        
        public void labelClamped(string text, GUIStyle style)
        {
        	GUILayout.Label(text, style, GUILayout.MaxWidth(style.CalcSize(new GUIContent(text)).x));
        }        
    }
}
