/*
 * Binds a key plus Ctrl, Alt and Shift flags to an action, with an optional enabled check that
 * counts as true when absent. For repeatable shortcuts, running the action also queues a job that
 * keeps calling it. Stop cancels that job once the held keys no longer match the binding exactly.
 * The job itself calls stop when the shortcut turns disabled.
 */
using ni.@async;
using ni.exceptions;
using ni.ui.shortcuts;
using ni.utils.str;
using UnityEngine;

namespace ni.ui.shortcuts
{
    public class Shortcut
    {
        private bool	  myCtrl;
        private bool	  myAlt;
        private bool	  myShift;
        private bool    myRepeatable;
		
        private Str myActionName;

        private KeyCode myKeyCode;
        private int myGroup;

        /// <summary>
        /// Handle of the queued repeat job; null while no repeat is pending.
        /// </summary>
        private FunctionJob myFunctionJob;
        
        private VoidDelegate myAction;
        private BoolDelegate myEnabled;

        public Shortcut(KeyCode keyCode, Str shortcutActionName, bool ctrl, bool alt, bool shift, VoidDelegate actionDelegate,
            BoolDelegate enabledDelegate, bool repeatable = false)
        {
            myActionName = shortcutActionName;
            init(keyCode, ctrl, alt ,shift, actionDelegate, enabledDelegate, repeatable);
        }

        public Shortcut(Str str, Str shortcutActionName, VoidDelegate actionDelegate,
            BoolDelegate enabledDelegate, bool repeatable = false)
        {
            myActionName = shortcutActionName;
            // Text such as "Ctrl+Alt+F5" yields key F5 from the last token with Ctrl and Alt set;
            // modifiers need exact token names, and an unknown key name makes Enum.Parse throw.
            string[] split = str.String.Split('+');
			
			KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), split[split.Length - 1]);
            init(key, split.IndexOf("Ctrl") != -1, split.IndexOf("Alt") != -1, split.IndexOf("Shift") != -1, actionDelegate, enabledDelegate, repeatable);
        }

        private void init(KeyCode keyCode, bool ctrl, bool alt, bool shift, VoidDelegate actionDelegate,
            BoolDelegate enabledDelegate, bool repeatable)
        {
            if (actionDelegate == null)
            {
                throw new IllegalArgumentException("Shortcut must have action");
            }

            myAction = actionDelegate;
            myEnabled = enabledDelegate;
            myKeyCode = keyCode;
            myCtrl = ctrl;
            myAlt = alt;
            myShift = shift;
            // Group is derived from the three modifier flags by ShortcutManager.
            myGroup = ShortcutManager.calculateGroup(myCtrl, myAlt, myShift);
            myRepeatable = repeatable;
        }

	    public bool stop()
	    {
		    if (myFunctionJob != null)
		    {
			    // Any difference ends the repeat, such as Shift now held when the binding lacks
			    // it, or the key released.
			    if (Core.windowManager.isAnyControlPressed() != myCtrl ||
			        Core.windowManager.isAnyAltPressed() != myAlt ||
			        Core.windowManager.isAnyShiftPressed() != myShift ||
			        !Core.windowManager.isKeyPressed(myKeyCode))
			    {
				    Core.jobProcessor.cancelJob(myFunctionJob);
				    myFunctionJob = null;
				    return true;
			    }
		    }

		    return false;

	    }
	    
		public Str ActionName
		{
			get { return myActionName; }
		}

	    public KeyCode KeyCode
	    {
		    get { return myKeyCode; }
	    }

	    public int Group
	    {
		    get { return myGroup; }
	    }

	    public bool Repeatable
	    {
		    get { return myRepeatable; }
	    }

	    public bool isEnabled()
	    {
		    if (myEnabled != null)
		    {
			    return myEnabled();
		    }
		    return true;
	    }

	    private BoolDelegate Enabled
	    {
		    get { return myEnabled; }
		    set { myEnabled = value; }
	    }

	    public void doAction()
	    {
		    myAction();
		    if (myRepeatable)
		    {
			    // The action has already run once; the job reruns it while enabled, and when
			    // disabled calls stop, which only cancels if the keys also changed.
			    myFunctionJob = Core.jobProcessor.queueJob(200, () =>
			    {
				    if (isEnabled())
					{
						myAction();
					}
				    else
				    {
					    stop();
				    }
			    }, "shortcut", true, 0);
		    }
	    }
    }
}
