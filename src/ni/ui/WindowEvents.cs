/*
 * Event types routed through the core event router: mouse clicks with the button side, key presses
 * and releases with their KeyCode, and WindowEvent, which carries a target, an event type, a
 * callback and a through flag. WindowEvent's static helpers build an event and fire it on the
 * router captured from Core.eventRouter when the type is first initialized. listen registers
 * callbacks on that same router.
 */
using ni.events;

using UnityEngine;

namespace ni.ui
{
	public class MouseClickEvent: AbstractEvent
	{
		public bool isLeftButtonClick;

        public MouseClickEvent(bool isLeftBtnClick)
		{
            isLeftButtonClick = isLeftBtnClick;
        }
    }

	public class KeyDownEvent: AbstractEvent
	{
		public KeyCode myKeyCode;

        public KeyDownEvent(KeyCode keyCode)
		{
            myKeyCode = keyCode;
        }
    }

	public class KeyUpEvent: AbstractEvent
	{
		public KeyCode myKeyCode;

        public KeyUpEvent(KeyCode keyCode)
		{
            myKeyCode = keyCode;
        }
    }

	public class WindowEvent: AbstractEvent
	{
		public delegate void Dispatcher();
		
		public WindowEventType 	EventType;
		public Dispatcher 		myDispatcher;
		public object			Target;
		/// <summary>
		/// When this flag is set, a windows layer hands the event only to its topmost window and
		/// returns that window's result.
		/// </summary>
		public bool 			myIsThrough;

		public WindowEvent(object target, WindowEventType eventType, Dispatcher dispatcher, bool isThrough = false)
		{
			Target = 		target;
			EventType = 	eventType;
			myDispatcher = 	dispatcher;
			myIsThrough=	isThrough;
		}

		public void dispatch()
		{
			myDispatcher();
		}

		static private EventRouter staticEventRouter = Core.eventRouter;

		static public void listen(EventCallback <WindowEvent> callback)
		{
			staticEventRouter.registerListener(callback);
		}

		static public void btnClick(object target, Dispatcher dispatcher)
		{
			staticEventRouter.fireEvent(new WindowEvent(target, WindowEventType.BTN_CLICK, dispatcher));
		}

		static public void mouseClick(object target, Dispatcher dispatcher)
		{
			staticEventRouter.fireEvent(new WindowEvent(target, WindowEventType.MOUSE_CLICK, dispatcher));
		}

		static public void fireEvent(object target, WindowEventType eventType, Dispatcher dispatcher, bool isThrough = false)
		{
			staticEventRouter.fireEvent(new WindowEvent(target, eventType, dispatcher, isThrough));
		}

		public override string ToString()
		{
			return "" + Target + " - " + EventType;
		}
	}
}
