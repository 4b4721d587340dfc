// Stand-in for Unity's UnityEngine.Input: fed by the player through the public standIn* setters (the stand-in's own API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private sealed class ButtonState
        {
            public bool held;
            public bool down;
            public bool up;
            public bool releaseAtEndOfFrame;
        }

        private static readonly ButtonState[] ourMouse = { new ButtonState(), new ButtonState(), new ButtonState(), new ButtonState(), new ButtonState(), new ButtonState(), new ButtonState() };
        private static readonly Dictionary<KeyCode, ButtonState> ourKeys = new Dictionary<KeyCode, ButtonState>();
        private static Vector3 ourMousePosition = Vector3.zero;
        private static Vector3 ourMousePositionAtFrameStart = Vector3.zero;
        private static Vector2 ourScroll = Vector2.zero;
        private static string ourInputString = "";

        // ---------------------------------------------------------------- Unity API

        public static Vector3 mousePosition { get { return ourMousePosition; } }

        public static string inputString { get { return ourInputString; } }

        private static ButtonState mouse(int button)
        {
            if (button < 0 || button >= ourMouse.Length) throw new ArgumentException("Invalid mouse button index " + button);
            return ourMouse[button];
        }

        public static bool GetMouseButton(int button) { return mouse(button).held; }

        public static bool GetMouseButtonDown(int button) { return mouse(button).down; }

        public static bool GetMouseButtonUp(int button) { return mouse(button).up; }

        private static ButtonState key(KeyCode k)
        {
            if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) return ourMouse[(int)k - (int)KeyCode.Mouse0];
            ButtonState s;
            if (!ourKeys.TryGetValue(k, out s))
            {
                s = new ButtonState();
                ourKeys[k] = s;
            }
            return s;
        }

        public static bool GetKey(KeyCode k) { return key(k).held; }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return ourScroll.y;
                case "Mouse X": return ourMousePosition.x - ourMousePositionAtFrameStart.x;
                case "Mouse Y": return ourMousePosition.y - ourMousePositionAtFrameStart.y;
                case "Horizontal":
                    return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical":
                    return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                case "Fire1": return GetMouseButton(0) || GetKey(KeyCode.LeftControl) ? 1f : 0f;
                case "Fire2": return GetMouseButton(1) || GetKey(KeyCode.LeftAlt) ? 1f : 0f;
                case "Fire3": return GetMouseButton(2) || GetKey(KeyCode.LeftShift) ? 1f : 0f;
                case "Jump": return GetKey(KeyCode.Space) ? 1f : 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        // ---------------------------------------------------------------- the player's setters (stand-in API)

        /// <summary>Moves the mouse to a screen point (pixels, origin at the bottom left).</summary>
        public static void standInSetMouse(float x, float y)
        {
            ourMousePosition = new Vector3(x, y, 0f);
        }

        /// <summary>Clicks a mouse button: down (and held) during the next frame, up during the one after.</summary>
        public static void standInPressMouse(int button)
        {
            ButtonState s = mouse(button);
            s.held = true;
            s.down = true;
            s.releaseAtEndOfFrame = true;
        }

        /// <summary>Presses a mouse button and keeps it held until standInReleaseMouse (for drags).</summary>
        public static void standInMouseDown(int button)
        {
            ButtonState s = mouse(button);
            if (!s.held) s.down = true;
            s.held = true;
            s.releaseAtEndOfFrame = false;
        }

        /// <summary>Releases a held mouse button: up during the next frame.</summary>
        public static void standInReleaseMouse(int button)
        {
            ButtonState s = mouse(button);
            if (s.held) s.up = true;
            s.held = false;
            s.releaseAtEndOfFrame = false;
        }

        /// <summary>Presses a key (with optional modifier keys held with it): down during the next frame, up the one after.</summary>
        public static void standInPressKey(KeyCode k, params KeyCode[] modifiers)
        {
            if (modifiers != null)
                foreach (KeyCode m in modifiers)
                {
                    ButtonState ms = key(m);
                    ms.held = true;
                    ms.down = true;
                    ms.releaseAtEndOfFrame = true;
                }
            ButtonState s = key(k);
            s.held = true;
            s.down = true;
            s.releaseAtEndOfFrame = true;
        }

        /// <summary>Presses a key and keeps it held until standInReleaseKey.</summary>
        public static void standInKeyDown(KeyCode k)
        {
            ButtonState s = key(k);
            if (!s.held) s.down = true;
            s.held = true;
            s.releaseAtEndOfFrame = false;
        }

        /// <summary>Releases a held key: up during the next frame.</summary>
        public static void standInReleaseKey(KeyCode k)
        {
            ButtonState s = key(k);
            if (s.held) s.up = true;
            s.held = false;
            s.releaseAtEndOfFrame = false;
        }

        /// <summary>Types text: Input.inputString holds it during the next frame.</summary>
        public static void standInType(string text)
        {
            ourInputString += text ?? "";
        }

        /// <summary>Turns the scroll wheel: GetAxis("Mouse ScrollWheel") and mouseScrollDelta.y hold the value during the next frame.</summary>
        public static void standInScroll(float delta)
        {
            ourScroll = new Vector2(ourScroll.x, ourScroll.y + delta);
        }

        /// <summary>The keyboard events Unity sends to OnGUI this frame: a KeyDown for each key pressed, then a KeyUp for each released.</summary>
        internal static List<Event> keyboardEvents()
        {
            List<Event> events = new List<Event>();
            List<KeyValuePair<KeyCode, ButtonState>> keys = new List<KeyValuePair<KeyCode, ButtonState>>(ourKeys);
            foreach (KeyValuePair<KeyCode, ButtonState> k in keys)
                if (k.Value.down) events.Add(keyboardEvent(EventType.KeyDown, k.Key));
            foreach (KeyValuePair<KeyCode, ButtonState> k in keys)
                if (k.Value.up) events.Add(keyboardEvent(EventType.KeyUp, k.Key));
            return events;
        }

        private static Event keyboardEvent(EventType type, KeyCode key)
        {
            Event e = Event.KeyboardEvent(type, key, '\0');
            e.control = GetKey(KeyCode.LeftControl) || GetKey(KeyCode.RightControl);
            e.shift = GetKey(KeyCode.LeftShift) || GetKey(KeyCode.RightShift);
            e.alt = GetKey(KeyCode.LeftAlt) || GetKey(KeyCode.RightAlt);
            return e;
        }

        /// <summary>Called by PlayerLoop.frame() at the end of each frame: clears the one-frame states (down, up, typed text, scroll).</summary>
        public static void standInEndFrame()
        {
            endFrame(ourMouse);
            endFrame(ourKeys.Values);
            ourInputString = "";
            ourScroll = Vector2.zero;
            ourMousePositionAtFrameStart = ourMousePosition;
        }

        private static void endFrame(IEnumerable<ButtonState> states)
        {
            foreach (ButtonState s in states)
            {
                s.down = false;
                s.up = false;
                if (s.releaseAtEndOfFrame)
                {
                    s.held = false;
                    s.up = true;
                    s.releaseAtEndOfFrame = false;
                }
            }
        }
    }
}
