/*
 * Defines window layer categories, the kinds of UI events, and a fixed Z depth for level objects.
 */
namespace ni.ui {

    public enum WindowType {
        Main,
        HUD,
        Form,
        Popup,
        Tooltip,
        System,
        SystemTop,
        SystemTopNoModal,
        /// <summary>
        /// Undefined has the same underlying value as Form, so the two compare equal and cannot be
        /// told apart.
        /// </summary>
        Undefined = Form
    }

    public enum WindowEventType {
        BTN_CLICK,
        CHECKBOX_TOGGLE,
        MOUSE_CLICK,
        MOUSE_UP,
        MOUSE_DOWN,
        MOUSE_HOVER,
        MOUSE_ENTER,
        MOUSE_LEAVE,
        MOUSE_WHEEL,
        DRAG_START,
        DRAG,
        DRAG_STOP,
        RAYCAST_ENTER,
        RAYCAST_LEAVE
    }

    public static class UIParameters {
        public const float LEVEL_OBJECTS_Z = 900f;
    }

}
