/*
 * Binds a control to a parent once, on demand: bindControls asks the setter delegate for the
 * control from the parent. On a non-null result it stores it and calls the bind delegate. Later
 * calls do nothing once bound, and a null result is retried on the next call.
 */
using ni.utils.debug;
using ni.utils.str;
using UnityEngine;
using ni.serialization;

namespace ni.game.based.ui
{
    public class ControlBinder
    {
        public delegate void onBindControlDelegate(BaseObject ctrl);
        public delegate BaseObject ControlSetterDelegate(BaseObject parent);

        private BaseObject myControl;

        private BaseObject myParent;
        private onBindControlDelegate myBindDelegate;
        private ControlSetterDelegate myControlSetterDelegate;
        
        public ControlBinder(BaseObject parent, ControlSetterDelegate controlSetterDelegate, onBindControlDelegate bindDelegate)
        {
            myParent = parent;
            myBindDelegate = bindDelegate;
            myControlSetterDelegate = controlSetterDelegate;
        }

        public bool isBinded()
        {
            return (myControl != null);
        }

        public BaseObject getControl()
        {
            return myControl;
        }
        
        public void bindControls()
        {
            if (myControl != null)
            {
                return;
            }

            if (myControlSetterDelegate != null)
            {
                myControl = myControlSetterDelegate(myParent);
                if (myControl != null)
                {
                    // Called without a null check, so a bind delegate must be given whenever the
                    // setter can return a control.
                    myBindDelegate(myControl);
                }
            }
        }
    }
}
