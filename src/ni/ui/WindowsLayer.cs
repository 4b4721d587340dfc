/*
 * Keeps one ordered stack of windows for the window manager, with the last added window on top.
 * Adding or removing a window restacks depths, and a removal also notifies the manager. Events are
 * offered from the top down, and a modal layer lets its first active window block everything
 * beneath it. Stoppable layers can deactivate and reactivate all their windows as a group.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ni.game.based;

namespace ni.ui
{
    public class WindowsLayer

	{
		private	WindowManager 				myWindowManager;
		private List <BaseObject> 			myWindows = new List<BaseObject>();
		private float 						myZOffset;
		private bool 						myIsModal;
	    private bool                        myStoppable;

    public WindowsLayer(WindowManager windowManager, float zOffset, bool isModal, bool stoppable = false)
		{
            myWindowManager = windowManager;
            myStoppable     = stoppable;
            myZOffset 		= zOffset;
			myIsModal		= isModal;
		}

		public bool isModal()
		{
			return myIsModal;
		}

		public void addWindow(BaseObject window)
		{
			// A window is kept at most once, so a second add only logs an error and leaves order
			// and depths unchanged.
			if (myWindows.Contains(window))
			{
				Debug.LogError("Window already in WindowManager: " + window.name);
				return;
			}

			log.i("blue", "WindowsLayer", "addWindow: " + window.name	);

			myWindows.Add(window);
			window._setWindowLayer(this);

			updateZOffsets();
		}

		public void removeWindow(BaseObject window)
		{
			int ind = myWindows.IndexOf(window);
			if (ind != -1)
			{

				log.i("blue", "WindowsLayer", "removeWindow: " + window.name	);

				myWindows.RemoveAt(ind);
					
				updateZOffsets();

				myWindowManager.afterRemoveWindow();
			}
		}

        public BaseObject getWindowOnTop()
        {
            for (int i = myWindows.Count - 1; i >= 0; i --)
            {
                BaseObject window = myWindows [i];
                if (window != null)
                {
                    // Inactive windows are skipped, so the top is the last added window that is
                    // active in its hierarchy; the method returns null if there is none.
                    if (window.isActiveDeeply())
                    {
                        return window;
                    }
                }
            }
            return null;
        }

		public void updateZOffsets()
		{
			for (int i = 0; i < myWindows.Count; i++)
			{
				BaseObject window = myWindows[i];
				if (window != null)
				{
					// Each later window gets a z two units lower: with an offset of 100, the first
					// three windows sit at 100, 98 and 96.
					window.transform.SetZ(myZOffset - (i << 1));
				}
			}
		}

		public bool isWindowAccessibleForEvents (BaseObject obj)
		{
			int activeWindows = 0;
			for (int i = myWindows.Count - 1; i >= 0; i--)
			{
				BaseObject ptr = myWindows[i];
                // Finding obj in the stack grants access regardless of what lies above it. An obj
                // outside the stack is refused only when the layer is modal and has an active
                // window.
                if (ptr == obj)
                {
                    return true;
                }
				if (ptr != null)
				{
					if (ptr.isActiveDeeply())
					{
						activeWindows++;
					}
				}
			}

			return !(myIsModal && activeWindows != 0);
		}

		public bool dispatchEvent(WindowEvent _event)
		{
			int activeWindows = 0;
			for (int i = myWindows.Count - 1; i >= 0; i--)
			{
				BaseObject ptr = myWindows[i];
				if (_event.myIsThrough)
				{
					// A through event goes only to the topmost entry, active or not, and that
					// entry's result is returned as is.
					return ptr.dispatchEvent (_event);
				}
				bool isActive = ptr.isActiveDeeply ();
				if (isActive && ptr.dispatchEvent (_event)) {
						return true;
				}

				// In a modal layer, the first active window ends the search even if it did not
				// handle the event, so windows below it never see the event.
				if (isActive && isModal ()) {
					return true;
				}

				if (isActive)
				{
					activeWindows++;
				}
			}
			
			return myIsModal && (activeWindows != 0);
		}

		public void removeAllWindows()
		{
			for (int i = myWindows.Count - 1; i >= 0; i--)
			{
				BaseObject window = myWindows[i];
				if (window != null)
				{
                    // Parked windows are not destroyed, yet the Clear call below still drops them
                    // from the layer.
                    if (Core.isParked(window.transform)) continue;
					try 
					{
						window.destroy();
					} 
					catch (Exception exc)
					{
						Core.errorManager.registerException (exc, string.Empty);
						Debug.LogError("Object already was destroyed: " + window.GetType());
					}
				}					
			}

			// remove any leftovers
			myWindows.Clear();
		}

		public void removeWindowsByName(string name)
		{
			for (int i = myWindows.Count - 1; i >= 0; i--)
			{
				BaseObject window = myWindows[i];
				if ((window != null) && (window.name == name))
				{
					// The window is removed before destroy, so the entry is gone even if destroy
					// throws; walking backwards keeps the indices valid while removing.
					myWindows.Remove(window);
					try 
					{
						window.destroy();
					} 
					catch (Exception exc)
					{
						Core.errorManager.registerException (exc, string.Empty);
						Debug.LogError("Object already was destroyed: " + window.GetType());
					}
				}
			}
		}

        public void stopUpdatingWindows()
        {
            // Only stoppable layers deactivate their windows; other layers ignore the call, just
            // as they do in startUpdatingWindows.
            if(!myStoppable) return;
            for (int i = myWindows.Count-1; i >=0; i --)
            {
                BaseObject window = myWindows[i];
                if (window != null)
                {
                    window.setActive(false);
                }
            }
        }

        public void startUpdatingWindows()
        {
            if(!myStoppable) return;
            for (int i = myWindows.Count-1; i >=0; i --)
            {
                BaseObject window = myWindows[i];
                if (window != null)
                {
                    window.setActive(true);
                }
            }
        }
        
        public bool resetUpdatingWindowsAfterSystemRemoved()
		{
            for (int i = myWindows.Count-1; i >=0; i --)
            {
                BaseObject window = myWindows[i];
                if (window != null)
                {
                    // Reactivates only the topmost non-null window and reports true; returns false
                    // when the layer holds no window.
                    window.setActive(true);
                    return true;
                }
            }
            return false;
        }
    }
}
