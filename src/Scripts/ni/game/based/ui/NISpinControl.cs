/*
 * Runs a numeric spin box built from a window file. Up and down buttons and the mouse wheel move
 * the value by a step, and a left click over the back sprite swaps the shown text for an input
 * field that is parsed when that mode ends. Every change goes through updateValue, which applies
 * either an update delegate or the min, max and cycle rules, redraws the rounded text and calls
 * the change delegate. The control is built in onCreated, which runs from setupWindowPath or from
 * unserializing once the fields it needs are restored.
 */
using System;
using ni.events;
using ni.game.based.text;
using UnityEngine;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using ni.utils.math;

namespace ni.game.based.ui
{
    public class NISpinControl : DisplayObject
    {
        /// <summary>
        /// Called with the final value after each update.
        /// </summary>
        public delegate void OnValueChangeDelegate(float value);
        /// <summary>
        /// When set, it replaces the min, max and cycle handling, and its return value is used as
        /// is.
        /// </summary>
        public delegate float OnValueUpdateDelegate(float value);

        private Str myWindowPath;
        private UIWindowBaseObject mySpinControl;
        private TextObject myValueText;
        private SpriteObject mySpinBack;

        private float myStep = 1f;
        private float myValue;
        private float myMaxValue = float.MaxValue;
        private float myMinValue = float.MinValue;

        private bool myIsInputMode = false;
        private bool myIsCycle = false;
        /// <summary>
        /// When wheel support is on at creation, this flag afterwards tracks whether the pointer is
        /// over the control.
        /// </summary>
        public bool IsWheelEnabled = true;

        private OnValueChangeDelegate myValueChangeDelegate;
        private OnValueUpdateDelegate myValueUpdateDelegate;

        private NIButton myDropdownButtonUp;
        private NIButton myDropdownButtonDown;

        private InputFieldObject mySpinInputField;

        private IListenerHolder myClickEventListener;

        private int myRoundValue = 1;

        /// <summary>
        /// Marks that wheel support was on at creation. This lets serialize still save it as
        /// enabled while IsWheelEnabled is false between hovers.
        /// </summary>
        private bool myIsHoverWheel = false;

        protected override void onCreated()
        {
            // onCreated reads myWindowPath, so the path must be set before it runs.
            mySpinControl = Core.windowManager.createAsControl<UIWindowBaseObject>("spinControl");
            mySpinControl.loadFromFile(myWindowPath);
            addChild(mySpinControl);

            myValueText = getChildByName<TextObject>("Text");

            myDropdownButtonDown = getChildByName<NIButton>("SpinButtonDown");

            if (myDropdownButtonDown != null)
            {
                myDropdownButtonDown.addListener(btn =>
                        {
                            myValue -= myStep;
                            updateValue();
                        });
            }

            myDropdownButtonUp = getChildByName<NIButton>("SpinButtonUp");

            if (myDropdownButtonUp != null)
            {
                myDropdownButtonUp.addListener(btn =>
                        {
                            myValue += myStep;
                            updateValue();
                        });
            }



            mySpinBack = getChildByName<SpriteObject>("SpinBack");

            // Any left click sets input mode. It turns on when a back sprite exists and the
            // pointer is over the control; otherwise it turns off, which commits the typed value.
            // The holder is kept so setReadOnly can remove it.
            myClickEventListener = listenEvents(
                (MouseClickEvent evt) =>
                {
                    if (evt.isLeftButtonClick)
                    {
                        setInputMode(mySpinBack != null && isMouseHovered());
                    }
                });

            listenEvents(
                (KeyDownEvent evt) =>
                {
                    // Either Enter key leaves input mode and commits the text.
                    if (evt.myKeyCode == KeyCode.KeypadEnter ||
                        evt.myKeyCode == KeyCode.Return)
                    {
                        setInputMode(false);
                    }
                });

            // Changes the wheel from always on to on only while the pointer is over the control.
            if (IsWheelEnabled)
            {
                IsWheelEnabled = false;
                myIsHoverWheel = true;
                addOnRaycastEnterDelegate(() =>
                        {
                            IsWheelEnabled = true;
                        });

                addOnRaycastLeaveDelegate(() =>
                        {
                            IsWheelEnabled = false;
                        });
            }

            mySpinInputField = getChildByName<InputFieldObject>("SpinInputField");

            if (mySpinInputField != null)
            {
                mySpinInputField.setActive(false);
            }


            // A box collider on the back sprite is registered for hover checks.
            if (mySpinBack != null)
                registerHoverCollider(mySpinBack.gameObject.GetOrCreate<BoxCollider>());

            registerForUpdates();
        }

        /// <summary>
        /// Read-only removes the click listener, so clicking can no longer enter input mode, and
        /// hides both buttons. Passing false restores both, adding the listener only when it is
        /// missing so it is never doubled.
        /// </summary>
        public void setReadOnly(bool value = true)
        {
            if (value)
            {
                if (myClickEventListener != null)
                {
                    myClickEventListener.unlisten();
                    myClickEventListener = null;
                }

                if (myDropdownButtonDown != null) myDropdownButtonDown.setActive(false);
                if (myDropdownButtonUp != null) myDropdownButtonUp.setActive(false);
            }
            else
            {
                if (myClickEventListener == null)
                {
                    myClickEventListener = listenEvents(
                        (MouseClickEvent evt) =>
                        {
                            if (evt.isLeftButtonClick)
                            {
                                setInputMode(mySpinBack != null && isMouseHovered());
                            }
                        });
                }

                if (myDropdownButtonDown != null) myDropdownButtonDown.setActive(true);
                if (myDropdownButtonUp != null) myDropdownButtonUp.setActive(true);
            }
        }

        public void setInputMode(bool isInputMode)
        {
            // Does nothing without an input field or when the mode is unchanged.
            if (mySpinInputField != null && myIsInputMode != isInputMode)
            {
                if (isInputMode)
                {
                    mySpinInputField.setText(myValue.ToString());
                }
                else
                {
                    float value = 0;
                    // Leaving input mode parses the typed text and passes it through setValue, so
                    // range, cycle and delegates apply.
                    NIMathUtils.TryParse(mySpinInputField.getText(), out value);
                    setValue(value);
                }

                mySpinInputField.setActive(isInputMode);
                myIsInputMode = isInputMode;
            }
        }

        public void setOnValueChangeDelegate(OnValueChangeDelegate valueChangeDelegate)
        {
            myValueChangeDelegate = valueChangeDelegate;
        }

        public void setOnValueUpdateDelegate(OnValueUpdateDelegate valueUpdateDelegate)
        {
            myValueUpdateDelegate = valueUpdateDelegate;
        }

        public void setRoundValue(int value)
        {
            myRoundValue = value;
        }

        private void updateValue()
        {
            if (myValueUpdateDelegate != null)
            {
                myValue = myValueUpdateDelegate(myValue);
            }
            else
            {
                // Cycle mode wraps past either bound to the other. With min 0, max 10 and step 3,
                // going up from 9 gives 12, which wraps to 0; without cycle it clamps to 10.
                if (myIsCycle)
                {
                    if (myValue > myMaxValue)
                    {
                        myValue = myMinValue;
                    }
                    else if (myValue < myMinValue)
                    {
                        myValue = myMaxValue;
                    }


                    myValue = Mathf.Clamp(myValue, myMinValue, myMaxValue);
                }
                else
                {
                    myValue = Mathf.Clamp(myValue, myMinValue, myMaxValue);
                }
            }

            // The label shows the value rounded by roundXdigits with myRoundValue, while myValue
            // keeps full precision.
            myValueText.setTextAsIs(NIMathUtils.roundXdigits(myValue, myRoundValue).ToString());

            if (myValueChangeDelegate != null)
            {
                myValueChangeDelegate(myValue);
            }
        }

        /// <summary>
        /// Sets the path and builds the control at once, and each call runs onCreated again.
        /// </summary>
        public void setupWindowPath(Str windowPath)
        {
            myWindowPath = windowPath;

            onCreated();
        }

        public void setMinValue(float value)
        {
            myMinValue = value;

            // Keeps min no greater than max by pulling max up. Both setters then run updateValue,
            // which may move the value and call the change delegate.
            if (myMaxValue < myMinValue)
            {
                myMaxValue = myMinValue;
            }

            updateValue();
        }

        public void setMaxValue(float value)
        {
            myMaxValue = value;

            if (myMaxValue < myMinValue)
            {
                myMinValue = myMaxValue;
            }

            updateValue();
        }

        public void setStep(float value)
        {
            myStep = value;
        }

        public float getMinValue()
        {
            return myMinValue;
        }

        public float getMaxValue()
        {
            return myMaxValue;
        }

        public float getStep()
        {
            return myStep;
        }

        public void setValue(float value, bool callUpdateValue = true)
        {
            myValue = value;
            // The text is also set here so it stays current when callUpdateValue is false. That
            // path skips range handling and the change delegate.
            myValueText.setTextAsIs(NIMathUtils.roundXdigits(myValue, myRoundValue).ToString());

            if (callUpdateValue)
            {
                updateValue();
            }
        }

        public float getValue()
        {
            return myValue;
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            serializer.add("windowPath", myWindowPath.String);
            serializer.add("step", myStep);
            serializer.add("maxValue", myMaxValue);
            serializer.add("minValue", myMinValue);
            // Saves true whenever wheel support was on at creation, even if the pointer is not
            // over the control right now.
            serializer.add("wheelEnabled", myIsHoverWheel || IsWheelEnabled);
            serializer.add("isCycle", myIsCycle);
            serializer.add("roundDigits", myRoundValue);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The base is told not to create, so onCreated runs once, after the window path and
            // wheel flag it reads are restored.
            base._unSerializeImpl(serializer, false);

            myWindowPath = serializer.getStr("windowPath");
            myStep = serializer.getFloat("step", 1f);
            myMaxValue = serializer.getFloat("maxValue", float.MaxValue);
            myMinValue = serializer.getFloat("minValue", float.MinValue);
            IsWheelEnabled = serializer.getBool("wheelEnabled", true);
            myIsCycle = serializer.getBool("isCycle");
            myRoundValue = serializer.getInt("roundDigits", 1);

            if (callOnCreate)
                onCreated();
        }

        protected override void onMouseWheel(float wheel)
        {
            if (!myIsInputMode && IsWheelEnabled && wheel != 0)
            {
                // Each wheel unit moves ten steps, so step 0.5 and wheel 0.1 add 0.5. Ignored
                // while typing.
                setValue(myValue + myStep * wheel * 10f);
            }
        }
    }
}
