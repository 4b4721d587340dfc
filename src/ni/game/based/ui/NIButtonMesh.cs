/*
 * Drives the shown frame from the button state, using the state's enum value as the frame index.
 * While the button is down it lowers every child TextObject by 0.01 and raises it again when the
 * button leaves down. Each state change is passed on to an optional delegate. Click and hover
 * sounds use the configured names, or the system defaults when those are empty. Unserialization
 * forces the up state after onCreated.
 */
namespace ni.game.based {
    using ni.ui;
    using text;
    using UnityEngine;

    namespace ui {
        using ni.algo.data;
        using ni.serialization;
        using ni.utils.str;
        using utils;

        [ExecuteInEditMode]
        public class NIButtonMesh : NIButtonBaseMesh {
            public delegate void OnSetStateDelegate(NIButtonStates previousState, NIButtonStates currentState);

            public DropDownList Skin = new DropDownList("ButtonSkinEnum");

            private OnSetStateDelegate myOnSetStateDelegate;

            /// <summary>
            /// Kept apart from the base class's press flag; it records whether the text has been
            /// lowered, so each press moves it only once.
            /// </summary>
            private bool myWasDown = false;

            public NIButtonMesh() {
            }

            public override void serialize(JsonSerializer serializer) {
                base.serialize(serializer);
            }

            protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
                base._unSerializeImpl(serializer, false);
                if (callOnCreate) {
                    onCreated();
                }
                // Puts every unserialized button into up, whatever state it was in before.
                setState(NIButtonStates.up);
            }

            protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
                setFrame((int)currentState);

                // Example: up to down lowers each text by 0.01 in y; down to hover then raises it
                // by the same amount.
                if (myWasDown == false && currentState == NIButtonStates.down) {
                    myWasDown = true;
                    var childList = GetComponentsInChildren<TextObject>();
                    foreach (var item in childList) {
                        Vector3 tmp = item.gameObject.transform.position;
                        item.gameObject.transform.position = tmp.SetY(tmp.y - 0.01f);
                    }
                } else if (myWasDown == true && currentState != NIButtonStates.down) {
                    myWasDown = false;
                    var childList = GetComponentsInChildren<TextObject>();
                    foreach (var item in childList) {
                        Vector3 tmp = item.gameObject.transform.position;
                        item.gameObject.transform.SetY(tmp.y + 0.01f);
                    }

                }

                if (myOnSetStateDelegate != null) {
                    myOnSetStateDelegate(previousState, currentState);
                }
            }

            public void addOnSetStateDelegate(OnSetStateDelegate onSetStateDelegate) {
                myOnSetStateDelegate += onSetStateDelegate;
            }

            protected override void onBeforeClick() {
                base.onBeforeClick();

                if (StringUtils.isValidString(myClickSound)) {
                    Core.audioManager.playSound(myClickSound, false);
                } else {
                    Core.audioManager.playSound(SystemConstants.DefaultButtonClickSound, false);
                }
            }

            /// <summary>
            /// On activation an enabled button picks hover or up depending on whether the mouse is
            /// already over it; disabled buttons keep their state.
            /// </summary>
            protected override void onSetActive(bool isActive) {
                if (isActive && isEnabled()) {
                    if (isMouseHoveredDeeply()) {
                        setState(NIButtonStates.hover);
                    } else {
                        setState(NIButtonStates.up);
                    }
                }
            }

            protected override void onHoverEnter() {
                base.onHoverEnter();

                if (StringUtils.isValidString(myHoverSound)) {
                    Core.audioManager.playSound(myHoverSound, false);
                } else {
                    Core.audioManager.playSound(SystemConstants.DefaultButtonHoverSound, false);
                }
            }
        }
    }
}
