/*
 * Turns collider mouse events, hover and an optional key into a button state machine (none, up,
 * hover, down, disabled) and into click notifications. A mouse click needs a left press and
 * release both landing on this button's collider while it is the top collision. The release, or a
 * pressed key, queues a delayed job that fires listeners and events, cancelling any job still
 * pending. Subclasses react through onSetState, called only on real state changes, and
 * onBeforeClick, called just before listeners. Setup comes through serialization, which writes
 * optional settings only when they differ from their defaults.
 */
using ni.async;
using ni.events;
using ni.game.gameresources.events;
using ni.serialization;
using ni.ui;
using ni.utils;
using ni.utils.str;
using UnityEngine;
using Object = System.Object;

namespace ni.game.based.ui
{
    public class NIButtonBase : NIContainer
    {
        public delegate void onButtonPressed(NIButtonBase self);

        /// <summary>
        /// When non-empty, a click also fires an ActionEvent with this name besides the generic
        /// click events.
        /// </summary>
        public string BUTTON_ACTION = string.Empty;
        [SerializeField]
        private NIButtonStates myCurrentState = NIButtonStates.none;

        /// <summary>
        /// The click job still pending, if any; kept so a new click or destruction can cancel it.
        /// </summary>
        private FunctionJob myButtonPressedJob;

        protected string myHoverSound;

        protected string myClickSound;

        private bool myEnabled = true;

        private onButtonPressed myActionDelegate;
        public bool myBlockRepeatedClick = false;
        public KeyCode myKeyCode = KeyCode.None;
        /// <summary>
        /// Delay before a queued click fires; a new click within it cancels the pending one.
        /// </summary>
        public int myTimeBetweenClicksInMilliseconds = 0;
        /// <summary>
        /// Set by a left press on this button and consumed by the next left release, so a release
        /// clicks only when the press started here.
        /// </summary>
        private bool myWasDown = false;


        public NIButtonBase()
        {

        }

        public NIButtonStates getCurrentState()
        {
            return myCurrentState;
        }

        public void setBlockRepeatedClick(bool blockRepeatedClick)
        {
            this.myBlockRepeatedClick = blockRepeatedClick;
        }

        public void setTimeBetweenClicks(int timeInMilliseconds)
        {
            this.myTimeBetweenClicksInMilliseconds = timeInMilliseconds;
        }

        public void addKeyCode(KeyCode keyCode)
        {
            // Holds a single key; a second call replaces the first.
            this.myKeyCode = keyCode;
        }

        public void addListener(onButtonPressed handler)
        {
            myActionDelegate += handler;
        }

        public void removeListener(onButtonPressed handler)
        {
            myActionDelegate -= handler;
        }

        public void removeAllListeners()
        {
            myActionDelegate = null;
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("buttonAction", BUTTON_ACTION);
            if(StringUtils.isValidString(myHoverSound))
                serializer.add("hoverSound", myHoverSound);
            if(StringUtils.isValidString(myClickSound))
                serializer.add("clickSound", myClickSound);
            if(myBlockRepeatedClick)
                serializer.add("myBlockRepeatedClick", myBlockRepeatedClick);
            if(myKeyCode!=KeyCode.None)
                serializer.add("myKeyCode", SerializerHelper.stringFromKeyCode(myKeyCode));
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            base._unSerializeImpl(serializer, false);
            BUTTON_ACTION = serializer.getString("buttonAction", string.Empty);
            myHoverSound = serializer.getString("hoverSound", string.Empty);
            myClickSound = serializer.getString("clickSound", string.Empty);
            myBlockRepeatedClick = serializer.getBool("myBlockRepeatedClick", false);
            myKeyCode = SerializerHelper.keyCodeFromString(serializer.getString("myKeyCode", string.Empty));
            if (callOnCreate)
                onCreated();

            // Cancels a still-queued click when the button is destroyed, so its callback never
            // fires afterwards.
            this.addDestroyHandler(() =>
            {
                if (myButtonPressedJob != null)
                    Core.jobProcessor.cancelJob(myButtonPressedJob);
            });
        }

        public void setEnabled(bool isEnabled)
        {
            if (myEnabled != isEnabled)
            {
                myEnabled = isEnabled;
                setState(isEnabled ? NIButtonStates.up : NIButtonStates.disabled);
            }
            // Forces the disabled state even when the flag didn't change, such as after a
            // subclass's setSprites has put the state back to up.
            if (!myEnabled && getCurrentState() != NIButtonStates.disabled)
                setState(NIButtonStates.disabled);

            // The collider is switched with the flag on every call, changed or not.
            setColliderEnabled(myEnabled);
        }

        public bool isEnabled()
        {
            return myEnabled;
        }

        public bool isHovered()
        {
            return myCurrentState == NIButtonStates.hover;
        }

        public bool isPressed()
        {
            return myCurrentState == NIButtonStates.down;
        }

        protected virtual void onSetState(NIButtonStates previousState, NIButtonStates currentState)
        {
        }

        protected virtual void onBeforeClick()
        {
        }

        protected void setState(NIButtonStates state)
        {
            if (myCurrentState != state)
            {
                NIButtonStates prevState = myCurrentState;
                myCurrentState = state;
                onSetState(prevState, myCurrentState);
            }
        }

        private void processKeyboard()
        {
            if (!myEnabled || myKeyCode == KeyCode.None)
                return;
            if (Core.windowManager.isKeyPressed(myKeyCode))
            {
                // With blocking on, the button is disabled at once, before the click job runs, so
                // further key presses are ignored.
                if (myBlockRepeatedClick)
                    setEnabled(false);
                createClickJob();
            }
        }

        protected override void onUpdateEvent()
        {
            processKeyboard();
            base.onUpdateEvent();
        }

        protected override void onMouseUp(bool isRButton = false)
        {
            if (isRButton)
                return;
            bool wasDown = myWasDown;
            myWasDown = false;
            // A release not over this button's collider only clears the pressed flag and leaves
            // the state unchanged.
            if (!myEnabled || (Core.windowManager.getTopCollision().collider != getCollider()))
                return;

            if (wasDown)
            {
                createClickJob();
            }
            setState(NIButtonStates.hover);
        }

        private void createClickJob()
        {
            // The full name is taken when the click is queued and used in the event name when it
            // fires.
            string fullName = getFullnameAsWindowControl();
            if (myButtonPressedJob != null)
            {
                Core.jobProcessor.cancelJob(myButtonPressedJob);
            }
            // Example: with a 300 ms interval and two releases 100 ms apart, the first job is
            // cancelled and a single click fires 300 ms after the second.
            myButtonPressedJob = Core.jobProcessor.queueJob((int)myTimeBetweenClicksInMilliseconds, () =>
            {
                // Everything runs inside WindowEvent.btnClick's callback, in this order: optional
                // self-disable, onBeforeClick, listeners, the BUTTON_ACTION event, then
                // "buttonClick:Any" and "buttonClick:<full name>".
                WindowEvent.btnClick(this, () =>
                {
                    if (myBlockRepeatedClick)
                        setEnabled(false);
                    onBeforeClick();
                    if (myActionDelegate != null)
                        myActionDelegate(this);

                    if (!string.IsNullOrEmpty(BUTTON_ACTION))
                        Core.eventRouter.fireEvent(new ActionEvent(BUTTON_ACTION, this));

                    Core.eventRouter.fireEvent(new ActionEvent("buttonClick:Any", this));
                    Core.eventRouter.fireEvent(new ActionEvent("buttonClick:" + fullName, this));
                });

            }, "Button pressed");
        }

        protected override void onMouseDown(bool isRButton = false)
        {
            if(isRButton)
                return;
            if (!myEnabled || (Core.windowManager.getTopCollision().collider != getCollider()))
                return;

            myWasDown = true;
            setState(NIButtonStates.down);
        }

        protected override void onHoverEnter()
        {
            // Hover is ignored while disabled so the disabled state isn't overwritten.
            if (!myEnabled)
                return;
            setState(NIButtonStates.hover);
        }

        protected override void onHoverLeave()
        {
            if (!myEnabled)
                return;
            setState(NIButtonStates.up);
        }
    }
}
