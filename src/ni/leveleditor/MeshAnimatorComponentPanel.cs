/*
 * Edits the mesh animator chosen in the level editor. onCreated loads the panel layout, finds its
 * controls by name and attaches handlers that write each change back to myCurrentMeshAnimator.
 * initialize stores an animator and fills the controls from its sequences, camera index, FPS, HSBA
 * and RGBT colours, flags and tiling. Every handler checks myCurrentMeshAnimator for null, so
 * edits do nothing before initialize or after reset. The colour picker window lives in a static
 * field, so all panels share it; reset destroys it.
 */
using ni.@async;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.editors;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.leveleditor.meshanimator;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor
{
    public class EditorMeshAnimatorSequenceChangedEvent : AbstractEvent
    {
    }

    public class MeshAnimatorComponentPanel : EditorPropertiesPanel
    {
        /// <summary>
        /// Layout file that onCreated loads into myPanel before any control lookup.
        /// </summary>
        static readonly Str strEditorMeshAnimatorComponentPanelPath = Str.create("Data/Windows/EditorMeshAnimatorComponentPanel");

        #region Variables
        NIDropDownList myMeshAnimatorSequenceList;
        NISpinControl myOrientationSpinControl;
        NISpinControl myFpsSpinControl;
        NISpinControl myHueSpinControl;
        NISpinControl mySaturationSpinControl;
        NISpinControl myLightnessSpinControl;
        NISpinControl myAlphaSpinControl;
        NISpinControl myRedSpinControl;
        NISpinControl myGreenSpinControl;
        NISpinControl myBlueSpinControl;
        NISpinControl myRGBTintSpinControl;
        NIButton myColorPickerButton;
        NICheckbox myUseAlphaWithColliderCheckbox;
        NICheckbox myEnableAtRuntimeCheckbox;
        NICheckbox myStopAnimationCheckbox;

        NICheckbox myEnableTilingCheckbox = null;
        NISpinControl myTilingScaleXSpinControl = null;
        NISpinControl myTilingScaleYSpinControl = null;
        #endregion Variables

        #region Properties
        /// <summary>
        /// Animator being edited. It is null until initialize runs and again after reset, and every
        /// control handler checks it before acting.
        /// </summary>
        MeshAnimator myCurrentMeshAnimator;
        #endregion Properties

        #region Initialisation
        /// <summary>
        /// Static, so every panel instance shares one reference. It holds the window most recently
        /// opened by the colour picker button, and reset destroys it.
        /// </summary>
        static PrefabObject myColorPicker;
        public MeshAnimatorComponentPanel()
        {
        }

        protected override void onCreated()
        {
            myComponentPanelName = "MeshAnimatorComp.";
            // The layout is created, loaded and added as a child before the getChildByName lookups
            // below, so those lookups can find the controls it contains.
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorMeshAnimatorComponentPanelPath);
            base.addChild(myPanel);

            base.onCreated();

            myMeshAnimatorSequenceList = getChildByName<NIDropDownList>("MeshAnimatorSequenceList");
            myOrientationSpinControl = getChildByName<NISpinControl>("OrientationSpinControl");
            myFpsSpinControl = getChildByName<NISpinControl>("FpsSpinControl");
            myHueSpinControl = getChildByName<NISpinControl>("HueSpinControl");
            mySaturationSpinControl = getChildByName<NISpinControl>("SaturationSpinControl");
            myLightnessSpinControl = getChildByName<NISpinControl>("LightnessSpinControl");
            myAlphaSpinControl = getChildByName<NISpinControl>("AlphaSpinControl");
            myRedSpinControl = getChildByName<NISpinControl>("RedSpinControl");
            myGreenSpinControl = getChildByName<NISpinControl>("GreenSpinControl");
            myBlueSpinControl = getChildByName<NISpinControl>("BlueSpinControl");
            myRGBTintSpinControl = getChildByName<NISpinControl>("RGBAlphaSpinControl");
            myColorPickerButton = getChildByName<NIButton>("ColorPickerButton");
            myUseAlphaWithColliderCheckbox = getChildByName<NICheckbox>("UseAlphaWithColliderCheckbox");
            myEnableAtRuntimeCheckbox = getChildByName<NICheckbox>("EnableAtRuntimeCheckbox");
            myStopAnimationCheckbox = getChildByName<NICheckbox>("StopAnimationCheckbox");

            myEnableTilingCheckbox = getChildByName<NICheckbox>("EnableTilingCheckbox");
            myTilingScaleXSpinControl = getChildByName<NISpinControl>("TilingScaleXSpinControl");
            myTilingScaleYSpinControl = getChildByName<NISpinControl>("TilingScaleYSpinControl");          

            // Choosing a sequence switches the animator to that index, then reads the camera index
            // back into the orientation spin for the new sequence, then announces the change on
            // the event router.
            myMeshAnimatorSequenceList.setOnSelectItemDelegate(() =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.setSequence(myMeshAnimatorSequenceList.getSelectedItemIndex(), false);
                    initOrientationList(myCurrentMeshAnimator);
                    Core.eventRouter.fireEvent(new EditorMeshAnimatorSequenceChangedEvent());
                }
            });

            myOrientationSpinControl.setOnValueChangeDelegate((value)=>
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.setCameraIndex((int)value);
                }
            });

            myFpsSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.setCurrentSequenceFPS((int)value);
                }
            });

            // setHSBA takes all four channels at once, so each HSBA handler takes the changed
            // channel from value and reads the other three from their spins. Each editor value
            // goes through LevelEditorUtils to the Unity range, and an EditorUpdateKeyFrameEvent
            // is fired after the change.
            myHueSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    var hue = LevelEditorUtils.editorHueToUnityHue((int)value);
                    var saturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    var lightness = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    var alpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());

                    myCurrentMeshAnimator.setHSBA(new Vector4(hue, saturation, lightness, alpha));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });

            // Same rebuild as the hue handler, with saturation taken from the new value.
            mySaturationSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    var hue = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    var saturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)value);
                    var lightness = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    var alpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());

                    myCurrentMeshAnimator.setHSBA(new Vector4(hue, saturation, lightness, alpha));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });

            myLightnessSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    var hue = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    var saturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    var lightness = LevelEditorUtils.editorLightnessToUnityLightness((int)value);
                    var alpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());

                    myCurrentMeshAnimator.setHSBA(new Vector4(hue, saturation, lightness, alpha));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });

            myAlphaSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    var hue = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    var saturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    var lightness = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    var alpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)value);

                    myCurrentMeshAnimator.setHSBA(new Vector4(hue, saturation, lightness, alpha));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });

            // Red, green and blue spins run 0 to 255 and are divided by 255, and the tint spin is
            // divided by 100. For example, red 128 and tint 50 give 0.502 and 0.5. Unlike the HSBA
            // handlers, the RGB handlers fire no keyframe event.
            myRedSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    float red = (float)value / 255.0f;
                    float green = myGreenSpinControl.getValue() / 255.0f;
                    float blue = myBlueSpinControl.getValue() / 255.0f;
                    float alpha = myRGBTintSpinControl.getValue() / 100.0f;

                    myCurrentMeshAnimator.setRGBT(new Vector4(red, green, blue, alpha));
                }
            });

            myGreenSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    float red = myRedSpinControl.getValue() / 255.0f;
                    float green = (float)value / 255.0f;
                    float blue = myBlueSpinControl.getValue() / 255.0f;
                    float alpha = myRGBTintSpinControl.getValue() / 100.0f;

                    myCurrentMeshAnimator.setRGBT(new Vector4(red, green, blue, alpha));
                }
            });

            myBlueSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    float red = myRedSpinControl.getValue() / 255.0f;
                    float green = myGreenSpinControl.getValue() / 255.0f;
                    float blue = (float)value / 255.0f;
                    float alpha = myRGBTintSpinControl.getValue() / 100.0f;

                    myCurrentMeshAnimator.setRGBT(new Vector4(red, green, blue, alpha));
                }
            });

            myRGBTintSpinControl.setOnValueChangeDelegate((value) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    float red = myRedSpinControl.getValue() / 255.0f;
                    float green = myGreenSpinControl.getValue() / 255.0f;
                    float blue = myBlueSpinControl.getValue() / 255.0f;
                    float alpha = (float)value / 100.0f;

                    myCurrentMeshAnimator.setRGBT(new Vector4(red, green, blue, alpha));
                }
            });

            // Clearing first leaves the button with just the listener added below.
            myColorPickerButton.removeAllListeners();
            myColorPickerButton.addListener((btn) => 
            {
                // The picker opens on the current spin values, scaled the same way as in the RGB
                // handlers.
                var initColor = new Color(myRedSpinControl.getValue()/255.0f, myGreenSpinControl.getValue()/255.0f, 
                    myBlueSpinControl.getValue()/255.0f, myRGBTintSpinControl.getValue()/100.0f);
                
                // The picker callback applies the colour straight to the animator, then copies it
                // back into the spins with the inverse scaling. For example, r 0.5 becomes 127.5
                // and a 0.4 becomes 40.
                myColorPicker = ColorPickerWindow.create(initColor, (color)=>
                {
                    if (myCurrentMeshAnimator != null)
                        myCurrentMeshAnimator.setRGBT(new Vector4(color.r, color.g, color.b, color.a));
                    myRedSpinControl.setValue(color.r * 255.0f, false);
                    myGreenSpinControl.setValue(color.g * 255.0f, false);
                    myBlueSpinControl.setValue(color.b * 255.0f, false);
                    myRGBTintSpinControl.setValue(color.a * 100.0f, false);
                });
            });

            // These flags live on the animator's base object, so each checkbox writes through
            // getBaseObject.
            myUseAlphaWithColliderCheckbox.addListener((btn) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    var meshAnimatorImpl = myCurrentMeshAnimator.getBaseObject();
                    meshAnimatorImpl.useAlphaWithCollider = myUseAlphaWithColliderCheckbox.isChecked();
                }
            });

            myEnableAtRuntimeCheckbox.addListener((btn) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    var meshAnimatorImpl = myCurrentMeshAnimator.getBaseObject();
                    meshAnimatorImpl.enableAtRuntime = myEnableAtRuntimeCheckbox.isChecked();
                }
            });

            // Besides storing the flag, this checkbox stops or restarts playback at once, so the
            // preview follows the new setting.
            myStopAnimationCheckbox.addListener((btn) =>
            {
                if (myCurrentMeshAnimator != null)
                {
                    var meshAnimatorImpl = myCurrentMeshAnimator.getBaseObject();
                    meshAnimatorImpl.stopAnimation = myStopAnimationCheckbox.isChecked();
                    if (myStopAnimationCheckbox.isChecked())
                    {
                        myCurrentMeshAnimator.stop(null);
                    }
                    else
                    {
                        myCurrentMeshAnimator.play();
                    }
                }
            });

            // All three tiling controls reapply tiling as a whole from the checkbox and both scale
            // spins.
            myEnableTilingCheckbox.addListener((btn) =>
            {
                setupTiling();
            });

            myTilingScaleXSpinControl.setOnValueChangeDelegate((value) =>
              {
                  setupTiling();
              });
            myTilingScaleYSpinControl.setOnValueChangeDelegate((value) =>
            {
                setupTiling();
            });
        }

        /// <summary>
        /// Dropping the animator turns every handler into a no-op until the next initialize, and
        /// the shared picker window is destroyed.
        /// </summary>
        public override void reset()
        {
            base.reset();
            myCurrentMeshAnimator = null;
            if (myColorPicker!= null)
            {
                myColorPicker.destroyPrefabInstance();
                myColorPicker = null;
            }
        }

        #endregion

        #region Entities

        /// <summary>
        /// Returns false when the entity has no MeshAnimatorComponent at
        /// MeshAnimatorComponent.index. Otherwise it delegates to the animator overload.
        /// </summary>
        public bool initialize(Entity entity)
        {
            var comp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (comp != null)
            {
                return initialize(comp.meshAnimator);
            }
            return false;
        }

        /// <summary>
        /// The animator is stored before the fold check, so handlers target it even when the
        /// controls are not filled. A folded panel returns true without touching the controls. A
        /// null animator returns false, and null is stored.
        /// </summary>
        public bool initialize(MeshAnimator meshAnimator)
        {
            myCurrentMeshAnimator = meshAnimator;

            if (checkIsFolded())
            {
                return true;
            }

            if (meshAnimator != null)
            {
                // The list is filled with the sequences before the current index is selected, so
                // the index refers to an existing entry.
                myMeshAnimatorSequenceList.initialize(meshAnimator.getSequences());
                myMeshAnimatorSequenceList.setSelectedItemIndex(meshAnimator.getCurrentSequenceIndex());

                initOrientationList(meshAnimator);

                myFpsSpinControl.setValue(meshAnimator.getCurrentSequenceFPS(), false);

                var colors = meshAnimator.getHSBA();

                // These conversions are the inverses of the ones the HSBA handlers use, so a value
                // written and read back lands on the same spin.
                myHueSpinControl.setValue(LevelEditorUtils.unityHueToEditorHue(colors.x), false);
                mySaturationSpinControl.setValue(LevelEditorUtils.unitySaturationToEditorSaturation(colors.y), false);
                myLightnessSpinControl.setValue(LevelEditorUtils.unityLightnessToEditorLightness(colors.z), false);
                myAlphaSpinControl.setValue(LevelEditorUtils.unityAlphaToEditorAlpha(colors.w), false);

                Vector4 rgbt = meshAnimator.getRGBT();
                // RGBT is scaled back to spin ranges: 0.5 becomes 127.5 for colour and 50 for
                // tint.
                myRedSpinControl.setValue(rgbt.x * 255.0f, false);
                myGreenSpinControl.setValue(rgbt.y * 255.0f, false);
                myBlueSpinControl.setValue(rgbt.z * 255.0f, false);
                myRGBTintSpinControl.setValue(rgbt.w * 100.0f, false);

                myUseAlphaWithColliderCheckbox.setChecked(meshAnimator.getBaseObject().useAlphaWithCollider);

                myEnableAtRuntimeCheckbox.setChecked(meshAnimator.getBaseObject().enableAtRuntime);

                myStopAnimationCheckbox.setChecked(meshAnimator.getBaseObject().stopAnimation);

                // Tiling is read only from MeshAnimatorImpl. For other animator types the tiling
                // controls keep whatever they showed before.
                var meshAnimatorImpl = meshAnimator as MeshAnimatorImpl;
                if (meshAnimatorImpl != null)
                {
                    myEnableTilingCheckbox.setChecked(meshAnimatorImpl.isTiled());
                    myTilingScaleXSpinControl.setValue(meshAnimatorImpl.getTilingScaleX(), false);
                    myTilingScaleYSpinControl.setValue(meshAnimatorImpl.getTilingScaleY(), false);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes true to setValue, where every other fill in initialize passes false.
        /// </summary>
        private void initOrientationList(MeshAnimator meshAnimator)
        {
            if (meshAnimator != null && myOrientationSpinControl != null)
            {
                myOrientationSpinControl.setValue(meshAnimator.getCameraIndex(), true);
            }
        }

        /// <summary>
        /// Applies tiling only to a MeshAnimatorImpl. A checked box applies both scale spins, and
        /// an unchecked one calls resetTiling.
        /// </summary>
        public void setupTiling()
        {
            if (myCurrentMeshAnimator != null)
            {
                var meshAnimator = myCurrentMeshAnimator as MeshAnimatorImpl;
                if (meshAnimator != null)
                {
                    if (myEnableTilingCheckbox.isChecked())
                    {
                        meshAnimator.tiling(myTilingScaleXSpinControl.getValue(), myTilingScaleYSpinControl.getValue());
                    }
                    else
                    {
                        meshAnimator.resetTiling();
                    }
                }
            }
        }

        #endregion
    }
}
