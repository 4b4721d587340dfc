// Stand-in for Unity's IMGUI Event: the player sets Event.current (keys, mouse) before calling OnGUI; nothing else feeds it.
using System;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        DragUpdated = 9,
        DragPerform = 10,
        Ignore = 11,
        Used = 12,
        ValidateCommand = 13,
        ExecuteCommand = 14,
        DragExited = 15,
        ContextClick = 16,
        MouseEnterWindow = 20,
        MouseLeaveWindow = 21
    }

    [Flags]
    public enum EventModifiers
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Command = 8,
        Numeric = 16,
        CapsLock = 32,
        FunctionKey = 64
    }

    public sealed class Event
    {
        private static Event ourCurrent = new Event();

        public Event()
        {
            type = EventType.Layout;
            keyCode = KeyCode.None;
        }

        // The event the current OnGUI call handles. Starts as a Layout event; the player sets it.
        public static Event current
        {
            get { return ourCurrent; }
            set { ourCurrent = value ?? new Event(); }
        }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        public char character { get; set; }

        public Vector2 mousePosition { get; set; }

        public EventModifiers modifiers { get; set; }

        public bool shift
        {
            get { return (modifiers & EventModifiers.Shift) != 0; }
            set { modifiers = value ? modifiers | EventModifiers.Shift : modifiers & ~EventModifiers.Shift; }
        }

        public bool control
        {
            get { return (modifiers & EventModifiers.Control) != 0; }
            set { modifiers = value ? modifiers | EventModifiers.Control : modifiers & ~EventModifiers.Control; }
        }

        public bool alt
        {
            get { return (modifiers & EventModifiers.Alt) != 0; }
            set { modifiers = value ? modifiers | EventModifiers.Alt : modifiers & ~EventModifiers.Alt; }
        }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }

        public bool isMouse
        {
            get
            {
                // MouseEnterWindow and MouseLeaveWindow do not count as mouse events in this stub,
                // unlike Unity, whose isMouse includes them.
                return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove
                    || type == EventType.MouseDrag || type == EventType.ContextClick;
            }
        }

        // Stand-in convenience for the player: a key event.
        public static Event KeyboardEvent(EventType type, KeyCode key, char character)
        {
            Event e = new Event();
            e.type = type;
            e.keyCode = key;
            e.character = character;
            return e;
        }

        public override string ToString()
        {
            return "Event:" + type + (isKey ? " " + keyCode : string.Empty) + (isMouse ? " " + mousePosition : string.Empty);
        }
    }
}
