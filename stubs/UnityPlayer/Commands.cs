// Stand-in for the Unity player: the command loop. One command a line (from standard input or a file); each is echoed as "> command"
// before its output. Frames run only when a command asks for them, through UnityEngine.PlayerLoop; input goes in through the
// stand-in's Input/GUI hooks as a user's mouse, keyboard and GUI clicks would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace UnityPlayer
{
    internal sealed class Commands
    {
        private readonly TextReader myInput;

        public Commands(TextReader input)
        {
            myInput = input;
        }

        /// <summary>Reads and runs the commands until the input ends or `quit`; then shuts down. Returns the exit code (0).</summary>
        public int run()
        {
            string line;
            while ((line = myInput.ReadLine()) != null)
            {
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                Console.Out.WriteLine("> " + trimmed);
                Console.Out.Flush();
                bool goOn;
                try
                {
                    goOn = execute(trimmed);
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("[player] error: " + e);
                    goOn = true;
                }
                Console.Out.Flush();
                if (!goOn) break;
            }
            return shutdown();
        }

        private static int shutdown()
        {
            try
            {
                PlayerLoop.shutdown();
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("[player] error during shutdown: " + e);
            }
            Console.Out.WriteLine("[player] stopped after " + PlayerLoop.framesRun + " frames");
            Console.Out.Flush();
            return 0;
        }

        private static string arg(string line, out string command)
        {
            int space = line.IndexOfAny(new[] { ' ', '\t' });
            if (space < 0)
            {
                command = line.ToLowerInvariant();
                return "";
            }
            command = line.Substring(0, space).ToLowerInvariant();
            return line.Substring(space + 1).Trim();
        }

        /// <summary>Runs one command; false stops the player.</summary>
        private bool execute(string line)
        {
            string command;
            string rest = arg(line, out command);
            switch (command)
            {
                case "frames":
                {
                    int n;
                    if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 0)
                        return fail("usage: frames N   (N >= 0)");
                    runFrames(n);
                    Console.Out.WriteLine("[player] frame " + PlayerLoop.framesRun + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
                    return true;
                }
                case "click":
                    if (rest.Length == 0) return fail("usage: click NAME   (an active object's name, or a path a/b/c)");
                    return clickObject(rest);
                case "clickat":
                {
                    string[] parts = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    float x, y;
                    if (parts.Length != 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
                        !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        return fail("usage: clickat X Y   (screen pixels, origin at the bottom left)");
                    Console.Out.WriteLine("[player] click at (" + fmt(x) + ", " + fmt(y) + ")");
                    click(x, y);
                    return true;
                }
                case "drag":
                {
                    string[] parts = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    float[] p = new float[4];
                    if (parts.Length != 4) return fail("usage: drag X1 Y1 X2 Y2   (screen pixels, origin at the bottom left)");
                    for (int i = 0; i < 4; i++)
                        if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i]))
                            return fail("usage: drag X1 Y1 X2 Y2   (screen pixels, origin at the bottom left)");
                    // Button down at the start, the mouse moved to the end over 10 frames, released there.
                    Input.standInSetMouse(p[0], p[1]);
                    Input.standInMouseDown(0);
                    runFrames(1);
                    // A real drag moves the mouse by whatever the device reports each frame. Here
                    // the ten frames step along a straight line in equal tenths: from (0, 0) to
                    // (100, 50), the third frame sees (30, 15) and the tenth frame sees the end
                    // point.
                    for (int i = 1; i <= 10; i++)
                    {
                        Input.standInSetMouse(p[0] + (p[2] - p[0]) * i / 10f, p[1] + (p[3] - p[1]) * i / 10f);
                        runFrames(1);
                    }
                    Input.standInReleaseMouse(0);
                    runFrames(1);
                    return true;
                }
                case "move":
                {
                    string[] parts = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    float x, y;
                    if (parts.Length != 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
                        !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        return fail("usage: move X Y   (screen pixels, origin at the bottom left)");
                    Input.standInSetMouse(x, y);
                    runFrames(1);
                    return true;
                }
                case "key":
                    return pressKey(rest);
                case "type":
                {
                    // The rest of the line as typed (not trimmed of inner spaces); \n \b \t \\ stand for Return, Backspace, Tab, backslash.
                    int start = line.IndexOfAny(new[] { ' ', '\t' });
                    string text = start < 0 ? "" : unescape(line.Substring(start + 1));
                    if (text.Length == 0) return fail("usage: type TEXT");
                    Input.standInType(text);
                    runFrames(1);
                    return true;
                }
                case "scroll":
                {
                    float d;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return fail("usage: scroll DELTA   (e.g. 1 or -1)");
                    Input.standInScroll(d);
                    runFrames(1);
                    return true;
                }
                case "gui":
                {
                    if (rest.Length == 0) return fail("usage: gui LABEL");
                    string label = unquote(rest);
                    GUI.standInClick(label);
                    runFrames(1);
                    foreach (string u in PlayerLoop.lastGUIUnmatched)
                        if (u == "click: " + label)
                            Console.Out.WriteLine("[player] no GUI button \"" + label + "\" was drawn: the click was dropped (see guilabels)");
                    reportUnmatched(label);
                    return true;
                }
                case "guitext":
                {
                    string key, text;
                    if (!splitKeyAndText(rest, out key, out text)) return fail("usage: guitext KEY TEXT   (KEY: the label before the field, or #N; quote it if it has spaces)");
                    GUI.standInSetText(key, text);
                    Console.Out.WriteLine("[player] text for \"" + key + "\" waits for the next OnGUI pass");
                    return true;
                }
                case "screen":
                    SceneView.printScreen(Console.Out);
                    return true;
                case "guilabels":
                    SceneView.printGUILabels(Console.Out);
                    return true;
                case "quit":
                    return false;
                case "help":
                    Console.Out.WriteLine("commands: frames N | click NAME|a/b/c | clickat X Y | drag X1 Y1 X2 Y2 | move X Y | key [ctrl+][shift+][alt+]KEY | type TEXT | scroll D | " +
                                          "gui LABEL | guitext KEY TEXT | screen | guilabels | quit");
                    return true;
                default:
                    return fail("unknown command \"" + command + "\" (try help)");
            }
        }

        private static bool fail(string message)
        {
            Console.Out.WriteLine("[player] " + message);
            return true;
        }

        /// <summary>Runs n frames.</summary>
        private static void runFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                try
                {
                    PlayerLoop.frame();
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("[player] exception escaped frame " + PlayerLoop.framesRun + ": " + e);
                }
                Console.Out.Flush();
            }
        }

        /// <summary>A left click at a screen point: the mouse moves there, the button goes down for one frame and up the next.</summary>
        private static void click(float x, float y)
        {
            Input.standInSetMouse(x, y);
            Input.standInPressMouse(0);
            runFrames(2);
        }

        private static bool clickObject(string nameOrPath)
        {
            // ctrl+NAME, shift+NAME: the click with Ctrl or Shift held, as editors ask for.
            KeyCode? modifier = null;
            if (nameOrPath.StartsWith("ctrl+", StringComparison.OrdinalIgnoreCase)) modifier = KeyCode.LeftControl;
            else if (nameOrPath.StartsWith("shift+", StringComparison.OrdinalIgnoreCase)) modifier = KeyCode.LeftShift;
            if (modifier != null) nameOrPath = nameOrPath.Substring(nameOrPath.IndexOf('+') + 1);
            GameObject target = SceneView.find(nameOrPath);
            if (target == null) return fail("no active object named \"" + nameOrPath + "\" (see screen)");
            if (modifier != null) Input.standInKeyDown(modifier.Value);
            if (target.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>() != null && target.GetComponent<Collider>() == null)
            {
                // A uGUI control: the event system clicks it (pointer down, up, click).
                Console.Out.WriteLine("[player] click " + SceneView.path(target) + " (a UI control, through the event system)");
                UnityEngine.EventSystems.EventSystem.standInClick(target);
                runFrames(2);
                if (modifier != null) Input.standInReleaseKey(modifier.Value);
                return true;
            }

            Collider collider = null;
            foreach (Collider c in target.GetComponents<Collider>())
                if (c != null && c.enabled) { collider = c; break; }
            Vector3 world;
            string what;
            if (collider != null)
            {
                world = collider.bounds.center;
                what = collider.GetType().Name + " centre";
            }
            else
            {
                world = target.transform.position;
                what = "position (it has no enabled collider)";
            }

            Camera camera = cameraFor(target);
            if (camera == null) return fail("no camera to see \"" + nameOrPath + "\" through");
            Vector3 screen = camera.WorldToScreenPoint(world);
            Console.Out.WriteLine("[player] click " + SceneView.path(target) + " at (" + fmt(screen.x) + ", " + fmt(screen.y) + "), its " + what +
                                  " " + SceneView.position(world) + " seen by " + camera.name);
            if (screen.x < 0f || screen.y < 0f || screen.x > Screen.width || screen.y > Screen.height)
                Console.Out.WriteLine("[player] note: that point is off the " + Screen.width + "x" + Screen.height + " screen");
            click(screen.x, screen.y);
            if (modifier != null)
            {
                Input.standInReleaseKey(modifier.Value);
                runFrames(1);
            }
            return true;
        }

        /// <summary>The main camera if it renders the object's layer, else the first enabled camera (highest depth first) that does.</summary>
        private static Camera cameraFor(GameObject target)
        {
            int bit = 1 << (target.layer & 31);
            Camera main = Camera.main;
            if (main != null && (main.cullingMask & bit) != 0) return main;
            Camera[] all = Camera.allCameras;
            for (int i = all.Length - 1; i >= 0; i--)
                if ((all[i].cullingMask & bit) != 0) return all[i];
            return main;
        }

        private static bool pressKey(string spec)
        {
            if (spec.Length == 0) return fail("usage: key [ctrl+][shift+][alt+]KEY   (a KeyCode name, e.g. key ctrl+S, key Escape, key F1)");
            List<KeyCode> modifiers = new List<KeyCode>();
            string[] parts = spec.Split('+');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                switch (parts[i].Trim().ToLowerInvariant())
                {
                    case "ctrl": case "control": modifiers.Add(KeyCode.LeftControl); break;
                    case "shift": modifiers.Add(KeyCode.LeftShift); break;
                    case "alt": modifiers.Add(KeyCode.LeftAlt); break;
                    case "cmd": modifiers.Add(KeyCode.LeftCommand); break;
                    default: return fail("unknown modifier \"" + parts[i] + "\" (ctrl, shift, alt)");
                }
            }
            KeyCode key;
            if (!parseKey(parts[parts.Length - 1].Trim(), out key)) return fail("unknown key \"" + parts[parts.Length - 1] + "\" (a UnityEngine.KeyCode name)");
            Input.standInPressKey(key, modifiers.ToArray());
            runFrames(2);
            return true;
        }

        private static bool parseKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (name.Length == 0) return false;
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9')
            {
                key = KeyCode.Alpha0 + (name[0] - '0');
                return true;
            }
            if (char.IsDigit(name[0]) || name[0] == '-') return false; // not a number: Enum.TryParse would take it as a value
            foreach (string n in Enum.GetNames(typeof(KeyCode)))
                if (n == name) { key = (KeyCode)Enum.Parse(typeof(KeyCode), n); return true; }
            foreach (string n in Enum.GetNames(typeof(KeyCode)))
                if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) { key = (KeyCode)Enum.Parse(typeof(KeyCode), n); return true; }
            return false;
        }

        private static void reportUnmatched(string except)
        {
            foreach (string u in PlayerLoop.lastGUIUnmatched)
                if (u != "click: " + except)
                    Console.Out.WriteLine("[player] dropped by the last OnGUI pass (no such control drawn): " + u);
        }

        private static bool splitKeyAndText(string rest, out string key, out string text)
        {
            key = text = null;
            if (rest.Length == 0) return false;
            if (rest[0] == '"')
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) return false;
                key = rest.Substring(1, end - 1);
                text = rest.Substring(end + 1).TrimStart();
            }
            else
            {
                int space = rest.IndexOfAny(new[] { ' ', '\t' });
                key = space < 0 ? rest : rest.Substring(0, space);
                text = space < 0 ? "" : rest.Substring(space + 1).TrimStart();
            }
            text = unescape(unquote(text));
            return key.Length > 0;
        }

        private static string unquote(string s)
        {
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        private static string unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    switch (n)
                    {
                        case 'n': b.Append('\n'); break;
                        case 'b': b.Append('\b'); break;
                        case 't': b.Append('\t'); break;
                        case '\\': b.Append('\\'); break;
                        default: b.Append('\\').Append(n); break;
                    }
                }
                else b.Append(c);
            }
            return b.ToString();
        }

        private static string fmt(float v)
        {
            return v.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
