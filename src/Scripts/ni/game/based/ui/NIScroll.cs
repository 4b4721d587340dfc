/*
 * Implements a draggable scroll handle. A child NIButton, found by BUTTON_NAME, slides between two
 * limits set by TOP_OR_LEFT and BOTTOM_OR_RIGHT along one axis, and its place maps to a fraction
 * in [0, 1]. Drags on the button or the "ScrollBack" mesh, the mouse wheel and setPercentage all
 * update that fraction and the button's position, then fire the change delegate; ending a drag
 * fires the completed delegate. A ControlBinder, rebound every update, supplies the button. The
 * limits, the button name and the wheel switch persist through JSON serialization.
 */
using ni.serialization;
using ni.attrs.button;
using UnityEngine;
using ni.ui;
using ni.events;
using ni.utils.math;
using ni.utils.str;
using ni.@async;

namespace ni.game.based.ui
{
    [ExecuteInEditMode]
    public class NIScroll : SpriteObject, IScroll
    {
        /// <summary>
        /// True between a drag start that happened while enabled and the next drag stop; read
        /// through isDragged.
        /// </summary>
        private bool myIsDragged;
        private ControlBinder myBinder;
        private VoidDelegate myChangeScrollDelegate;
        private VoidDelegate myChangeCompletedScrollDelegate;
        public string BUTTON_NAME = string.Empty;
        public bool SCROLL_HORIZONTAL = true;
        /// <summary>
        /// Distance from this object's origin to the left limit when horizontal, or to the top
        /// limit when vertical.
        /// </summary>
        public float TOP_OR_LEFT = 1;
        /// <summary>
        /// Distance from this object's origin to the right limit when horizontal, or to the bottom
        /// limit when vertical.
        /// </summary>
        public float BOTTOM_OR_RIGHT = 1;
        /// <summary>
        /// Current position as a fraction in [0, 1]; 0 is the left or bottom limit, 1 is the right
        /// or top limit.
        /// </summary>
        private float myPercent;
        private bool myIsWheelEnabled = true;
        private bool myIsEnabled = true;

        /// <summary>
        /// Draws the two travel limits in the editor as half-transparent red lines. Each line is
        /// one unit long, crosses the travel axis and sits in world space around this object.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);

            if (SCROLL_HORIZONTAL)
            {
                Gizmos.DrawLine(new Vector3(transform.position.x - TOP_OR_LEFT, transform.position.y + 0.5f, 0),
                                new Vector3(transform.position.x - TOP_OR_LEFT, transform.position.y - 0.5f, 0));

                Gizmos.DrawLine(new Vector3(transform.position.x + BOTTOM_OR_RIGHT, transform.position.y + 0.5f, 0),
                                new Vector3(transform.position.x + BOTTOM_OR_RIGHT, transform.position.y - 0.5f, 0));
            }
            else
            {
                Gizmos.DrawLine(new Vector3(transform.position.x - 0.5f, transform.position.y + TOP_OR_LEFT, 0),
                                new Vector3(transform.position.x + 0.5f, transform.position.y + TOP_OR_LEFT, 0));

                Gizmos.DrawLine(new Vector3(transform.position.x - 0.5f, transform.position.y - BOTTOM_OR_RIGHT, 0),
                                new Vector3(transform.position.x + 0.5f, transform.position.y - BOTTOM_OR_RIGHT, 0));
            }
        }

        protected override void onCreated()
        {
            base.onCreated();

            // Needed so that onUpdateEvent runs and keeps the handle binding current.
            registerForUpdates();

            // The setup callback makes this scroll the handler of the button's window events, so
            // dragging the handle reaches onDrag here.
            myBinder = new ControlBinder(this, parent => parent.getChildByName<NIButton>(BUTTON_NAME),
                ctrl =>
                    {
                        var button = ctrl as NIButton;

                        button.setWindowEventsHandler(this);
                    });

            // The optional track mesh also forwards its events, so dragging on the track moves the
            // handle straight to the pointer.
            var mesh = getChildByName<MeshAnimatorObject>("ScrollBack");

            if (mesh != null)
                mesh.setWindowEventsHandler(this);
        }

        public void showControlButton(bool isEnabled)
        {
            var button = getChildByName<NIButton>(BUTTON_NAME);

            if (button != null)
                button.setActive(isEnabled);
        }

        public float getPercentage()
        {
            return myPercent;
        }

        /// <summary>
        /// Both branches give TOP_OR_LEFT + BOTTOM_OR_RIGHT; with the defaults of 1 and 1 the
        /// distance is 2.
        /// </summary>
        private float getScrollDistance()
        {
            if (SCROLL_HORIZONTAL)
            {
                var left = -TOP_OR_LEFT;
                var right = BOTTOM_OR_RIGHT;

                return (right - left);
            }

            var top = TOP_OR_LEFT;
            var bottom = -BOTTOM_OR_RIGHT;

            return (top - bottom);
        }

        public void setWheelEnabled(bool isEnabled) {
            myIsWheelEnabled = isEnabled;
        }

        public bool getWheelEnabled() {
            return myIsWheelEnabled;
        }

        /// <summary>
        /// Clamps the value to [0, 1], places the handle in its parent's local space and fires the
        /// change delegate. Horizontal example with limits of 1 and 1: 0.25 gives x = -1 + 2 * 0.25
        /// = -0.5. When vertical, a value of 1 puts the handle at +TOP_OR_LEFT.
        /// </summary>
        public void setPercentage(float percentage)
        {
            percentage = percentage < 0 ? 0 : percentage;
            percentage = percentage > 1 ? 1 : percentage;

            myPercent = percentage;

            // Binds before reading the control; the result is cast to NIButton and dereferenced,
            // so a button named BUTTON_NAME must exist.
            myBinder.bindControls();

            var button = myBinder.getControl() as NIButton;
            var position = button.transform.localPosition;

            if (SCROLL_HORIZONTAL)
            {
                var left = -TOP_OR_LEFT;
                var right = BOTTOM_OR_RIGHT;

                var x = left + (right - left) * myPercent;
                button.transform.localPosition = new Vector3(x, position.y, position.z);

                if (myChangeScrollDelegate != null)
                    myChangeScrollDelegate();
            }
            else
            {
                var top = TOP_OR_LEFT;
                var bottom = -BOTTOM_OR_RIGHT;

                var y = bottom + (top - bottom) * myPercent;
                button.transform.localPosition = new Vector3(position.x, y, position.z);

                if (myChangeScrollDelegate != null)
                    myChangeScrollDelegate();
            }
        }

        public void setChangeScrollDelegate(VoidDelegate changeScrollDelegate)
        {
            myChangeScrollDelegate = changeScrollDelegate;
        }

        public void setChangeCompletedScrollDelegate(VoidDelegate changeCompletedScrollDelegate)
        {
            myChangeCompletedScrollDelegate = changeCompletedScrollDelegate;
        }

        /// <summary>
        /// Works in world space. The mouse is converted through Core.mainCamera and clamped between
        /// this object's position minus and plus the limits, and the fraction comes from the
        /// clamped point. With the object at x = 2 and limits of 1 and 1, a pointer at x = 4 clamps
        /// to 3 and gives (3 - 1) / 2 = 1.
        /// </summary>
        protected override void onDrag(Vector3 delta, Vector3 mouse)
        {
            if (!myIsEnabled)
                return;

            var button = myBinder.getControl() as NIButton;

            var realMousePosition = Core.mainCamera.ScreenToWorldPoint(mouse);
            var buttonWorldPos = button.transform.position;

            if (SCROLL_HORIZONTAL)
            {
                float windowPosX = transform.position.x;

                float left = windowPosX - TOP_OR_LEFT;
                float right = windowPosX + BOTTOM_OR_RIGHT;

                float x = realMousePosition.x;

                if (left > x)
                    x = left;
                else if (x > right)
                    x = right;

                // Skips the update and the delegate when the clamped point equals the handle's
                // current position, so pointer motion past a limit fires nothing.
                if (x != buttonWorldPos.x)
                {
                    myPercent = (x - left) / (right - left);

                    button.transform.position = new Vector3(x, buttonWorldPos.y, buttonWorldPos.z);

                    if (myChangeScrollDelegate != null)
                        myChangeScrollDelegate();
                }
            }
            else
            {
                float windowPosY = transform.position.y;

                float top = windowPosY + TOP_OR_LEFT;
                float bottom = windowPosY - BOTTOM_OR_RIGHT;

                float y = realMousePosition.y;

                if (top < y)
                    y = top;
                else if (y < bottom)
                    y = bottom;

                if (y != buttonWorldPos.y)
                {
                    myPercent = (y - bottom) / (top - bottom);

                    button.transform.position = new Vector3(buttonWorldPos.x, y, buttonWorldPos.z);

                    if (myChangeScrollDelegate != null)
                        myChangeScrollDelegate();
                }
            }
        }

        public bool isDragged()
        {
            return myIsDragged;
        }

        /// <summary>
        /// A drag that starts while disabled leaves the flag false.
        /// </summary>
        protected override void onStartDrag()
        {
            if (myIsEnabled)
                myIsDragged = true;
        }

        /// <summary>
        /// Runs even when disabled, so the completed delegate fires after any drag stop.
        /// </summary>
        protected override void onStopDrag()
        {
            myIsDragged = false;

            if (myChangeCompletedScrollDelegate != null)
                myChangeCompletedScrollDelegate();
        }

        /// <summary>
        /// Adds the raw wheel value to the fraction and lets setPercentage clamp the sum, so 0.9 +
        /// 0.3 becomes 1.
        /// </summary>
        protected override void onMouseWheel(float wheel)
        {
            if (myIsWheelEnabled && wheel != 0f)
                setPercentage(getPercentage() + wheel);
        }

        /// <summary>
        /// Rebinding every update gives onDrag a bound control, since onDrag does not bind on its
        /// own.
        /// </summary>
        protected override void onUpdateEvent()
        {
            myBinder.bindControls();
            base.onUpdateEvent();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            serializer.add("scrollButton", BUTTON_NAME);
            serializer.add("scrollHorizontal", SCROLL_HORIZONTAL);
            serializer.add("scrollTopLeft", TOP_OR_LEFT);
            serializer.add("scrollBottomRight", BOTTOM_OR_RIGHT);
            serializer.add("wheelEnabled", myIsWheelEnabled);
        }

        /// <summary>
        /// The base is told not to run onCreated, so onCreated runs once only after the scroll
        /// fields are restored, because it looks up the button by BUTTON_NAME. When the key is
        /// missing, wheel input is restored as off.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            base._unSerializeImpl(serializer, false);

            BUTTON_NAME = serializer.getString("scrollButton");
            SCROLL_HORIZONTAL = serializer.getBool("scrollHorizontal", true);
            TOP_OR_LEFT = serializer.getFloat("scrollTopLeft", 1);
            BOTTOM_OR_RIGHT = serializer.getFloat("scrollBottomRight", 1);
            myIsWheelEnabled = serializer.getBool("wheelEnabled", false);

            apply();

            if (callOnCreate)
                onCreated();
        }

        public void setEnabled(bool isEnabled) {
            myIsEnabled = isEnabled;
        }

        [Button]
        public void apply()
        {
        }
    }
}
