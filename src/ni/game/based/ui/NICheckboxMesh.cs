/*
 * A checkbox built on the button state machine, whose frame layout has the four state frames
 * followed by the same four for the checked look. onBeforeClick flips the checked flag before the
 * base click job invokes listeners, so listeners see the new value. Every state change and every
 * setChecked call redraws the frame. The default click and hover sounds are checkbox-specific.
 */
namespace ni.game.based {
    using ni.ui;
    using UnityEngine;

    namespace ui {
        using ni.algo.data;
        using ni.io.file;
        using ni.serialization;
        using ni.utils.str;
        using System.IO;
        using utils;

        [ExecuteInEditMode]
        public class NICheckboxMesh : NIButtonBaseMesh {
            private bool myChecked = false;
            public DropDownList CheckboxSkin = new DropDownList("CheckboxSkinEnum");

            public NICheckboxMesh() {
            }

            public override void serialize(JsonSerializer serializer) {
                base.serialize(serializer);
            }

            protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
                base._unSerializeImpl(serializer, false);

                if (callOnCreate) {
                    onCreated();
                }

                // Hover registration reads the collider from the current animator, so it runs
                // after onCreated.
                registerHoverCollider(getCollider());
            }

            /// <summary>
            /// Negative state values fall back to up, and checked adds 4, so a state value of 1
            /// gives frame 5 when checked.
            /// </summary>
            protected int _getCurrentState() {
                int state = (int)getCurrentState();
                if (state < 0) {
                    state = (int)NIButtonStates.up;
                }

                if (myChecked) {
                    state += 4; // Checked state is at second line.
                }

                return state;
            }

            protected override void onBeforeClick() {
                setChecked(!myChecked);

                if (StringUtils.isValidString(myClickSound)) {
                    Core.audioManager.playSound(myClickSound, false);
                } else {
                    Core.audioManager.playSound(SystemConstants.DefaultCheckboxClickSound, false);
                }
            }

            protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
                updateSprite();
            }

            private void updateSprite() {
                myMeshAnimator.setFrame(_getCurrentState());
            }

            /// <summary>
            /// The frame is redrawn at once without a state change, so onSetState listeners are not
            /// notified.
            /// </summary>
            public void setChecked(bool isChecked) {
                myChecked = isChecked;
                updateSprite();
            }

            public bool isChecked() {
                return myChecked;
            }

            /// <summary>
            /// Returns the names, without extension, of the .png files in the checkbox textures
            /// folder; Directory.GetFiles throws if that folder does not exist.
            /// </summary>
            public static string[] getCheckboxSkinNames() {
                log.i("green", "debug", "getSkinNames");
                string[] skinNames = Directory.GetFiles(STDPath.AssetsResourcesCommonTexturesPath + "/ui/checkboxes/", "*.png");
                for (int i = 0; i < skinNames.Length; i++) {
                    skinNames[i] = Path.GetFileNameWithoutExtension(skinNames[i]);
                }
                return skinNames;
            }



            protected override void onHoverEnter() {
                base.onHoverEnter();

                if (StringUtils.isValidString(myHoverSound)) {
                    Core.audioManager.playSound(myHoverSound, false);
                } else {
                    Core.audioManager.playSound(SystemConstants.DefaultCheckboxHoverSound, false);
                }
            }
        }
    }
}
