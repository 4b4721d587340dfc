// Stand-in for the Unity player: what its window would show, as text. The active objects as a tree (hierarchy order: roots in
// creation order, then children in sibling order) with their world positions and the texts they show, and the GUI drawn by the last OnGUI pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace UnityPlayer
{
    internal static class SceneView
    {
        /// <summary>The active objects in hierarchy order (depth first).</summary>
        private static IEnumerable<GameObject> activeObjects()
        {
            foreach (GameObject root in PlayerLoop.rootObjects())
            {
                if (root == null || !root.activeInHierarchy) continue;
                foreach (GameObject g in activeSubtree(root)) yield return g;
            }
        }

        private static IEnumerable<GameObject> activeSubtree(GameObject g)
        {
            yield return g;
            Transform t = g.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).gameObject;
                if (child == null || !child.activeSelf) continue;
                foreach (GameObject d in activeSubtree(child)) yield return d;
            }
        }

        /// <summary>
        /// The first active object (hierarchy order) named so; failing that, a path a/b/c: a is any active object (the first, in hierarchy
        /// order, under which the rest resolves), b an active child of it, and so on. A leading '/' makes a a root object.
        /// </summary>
        public static GameObject find(string nameOrPath)
        {
            foreach (GameObject g in activeObjects())
                if (g.name == nameOrPath) return g;
            if (nameOrPath.IndexOf('/') < 0) return null;

            bool rootOnly = nameOrPath.StartsWith("/");
            string[] parts = nameOrPath.Trim('/').Split('/');
            foreach (GameObject g in activeObjects())
            {
                if (g.name != parts[0]) continue;
                if (rootOnly && g.transform.parent != null) continue;
                GameObject found = descend(g, parts, 1);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject descend(GameObject g, string[] parts, int index)
        {
            if (index == parts.Length) return g;
            Transform t = g.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).gameObject;
                if (child == null || !child.activeSelf || child.name != parts[index]) continue;
                GameObject found = descend(child, parts, index + 1);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The object's path from its root, a/b/c.</summary>
        public static string path(GameObject g)
        {
            StringBuilder b = new StringBuilder(g.name);
            for (Transform t = g.transform.parent; t != null; t = t.parent) b.Insert(0, t.gameObject.name + "/");
            return b.ToString();
        }

        public static string position(Vector3 p)
        {
            return "(" + p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.00", CultureInfo.InvariantCulture) + ", " +
                   p.z.ToString("0.00", CultureInfo.InvariantCulture) + ")";
        }

        public static void printScreen(TextWriter o)
        {
            o.WriteLine("screen " + Screen.width + "x" + Screen.height + ", frame " + PlayerLoop.framesRun + ":");
            foreach (GameObject root in PlayerLoop.rootObjects())
                if (root != null && root.activeInHierarchy) printTree(o, root, 1);
            printGUILabels(o);
        }

        private static void printTree(TextWriter o, GameObject g, int depth)
        {
            StringBuilder line = new StringBuilder();
            line.Append(' ', depth * 2).Append(g.name).Append(' ').Append(position(g.transform.position));
            foreach (string text in textsOf(g)) line.Append(" \"").Append(text).Append('"');
            o.WriteLine(line.ToString());
            Transform t = g.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).gameObject;
                if (child != null && child.activeSelf) printTree(o, child, depth + 1);
            }
        }

        public static void printGUILabels(TextWriter o)
        {
            List<string> drawn = GUI.standInDrawnLabels();
            o.WriteLine("GUI (last OnGUI pass): " + (drawn.Count == 0 ? "nothing drawn" : drawn.Count + " controls"));
            foreach (string s in drawn) o.WriteLine("  " + s.Replace("\r", "").Replace("\n", "\\n"));
        }

        /// <summary>
        /// The texts the object's enabled components show: TMP_Text.text, UI.Text.text, TextMesh.text and, for the game's own text
        /// objects, any component with a public string property `text` or a public method getText(); a text shown twice is printed once.
        /// </summary>
        private static List<string> textsOf(GameObject g)
        {
            List<string> result = new List<string>();
            foreach (Component c in g.GetComponents<Component>())
            {
                if (c == null || c is Transform) continue;
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.enabled) continue;
                string text = null;
                try
                {
                    text = textOf(c);
                }
                catch (Exception e)
                {
                    Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    text = "<" + c.GetType().Name + " text: " + inner.GetType().Name + ">";
                }
                if (!string.IsNullOrEmpty(text) && !result.Contains(oneLine(text))) result.Add(oneLine(text));
            }
            return result;
        }

        private static string textOf(Component c)
        {
            TMPro.TMP_Text tmp = c as TMPro.TMP_Text;
            if (tmp != null) return tmp.text;
            UnityEngine.UI.Text uiText = c as UnityEngine.UI.Text;
            if (uiText != null) return uiText.text;

            Type type = c.GetType();
            PropertyInfo property = textProperty(type);
            if (property != null) return (string)property.GetValue(c, null);
            MethodInfo method = type.GetMethod("getText", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method != null && method.ReturnType != typeof(void))
            {
                object value = method.Invoke(c, null);
                return value == null ? null : value.ToString();
            }
            return null;
        }

        private static readonly Dictionary<Type, PropertyInfo> ourTextProperties = new Dictionary<Type, PropertyInfo>();

        /// <summary>The most derived public instance string property `text` with a getter (null if none).</summary>
        private static PropertyInfo textProperty(Type type)
        {
            PropertyInfo found;
            if (ourTextProperties.TryGetValue(type, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (p.Name == "text" && p.PropertyType == typeof(string) && p.GetGetMethod() != null && p.GetIndexParameters().Length == 0)
                    {
                        found = p;
                        break;
                    }
                }
            }
            ourTextProperties[type] = found;
            return found;
        }

        private static string oneLine(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\r", "").Replace("\n", "\\n").Replace("\t", "\\t").Replace("\"", "\\\"");
        }
    }
}
