/*
 * Binds an editor panel's controls to one MeshAnimator, both to show its settings and to write
 * edits back to it. onCreated loads the panel layout, looks up each control by name and registers
 * delegates that push control values into the animator. initialize(Entity) or
 * initialize(MeshAnimator) then stores the target in myCurrentMeshAnimator and fills the controls
 * from it. The handlers and setupTiling write to the animator only while that field is non-null,
 * so after reset their animator writes become no-ops. setReadOnly locks or unlocks every bound
 * control together.
 */
using ni.@async;
using ni.ee;
using ni.editors;
using ni.ee.components;
using ni.animation.mesh;
using ni.ui;
using UnityEngine;
using ni.game.based.ui;
using ni.utils.str;
using ni.leveleditor.meshanimator;
using static ni.animation.mesh.MeshAnimatorImpl;

namespace ni.leveleditor
{
    /// <summary>
    /// Property panel for a mesh animator component in the editor, built on EditorPropertiesPanel.
    /// </summary>
    public class MeshAnimatorComponentPanelMAEditor : EditorPropertiesPanel
    {
        /// <summary>
        /// Layout resource that onCreated loads into myPanel.
        /// </summary>
        static readonly Str strEditorMeshAnimatorComponentPanelPath = Str.create("Data/Windows/MAEditorComponents/MeshAnimatorComponentPanelMAEditor");
        /// <summary>
        /// Lists the animator's sequences; the selected item index is passed straight to
        /// setSequence.
        /// </summary>
        NIDropDownList myMeshAnimatorSequenceList;

        /// <summary>
        /// Spin control values are editor-side numbers: HSBA values go through LevelEditorUtils
        /// conversions, RGB channels use a 0..255 scale and the tint a 0..100 scale.
        /// </summary>
        NISpinControl myOrientationSpinControl;
        NISpinControl myFpsSpinControl;
        NISpinControl myHueSpinControl;
        NISpinControl mySaturationSpinControl;
        NISpinControl myLightnessSpinControl;
        NISpinControl myAlphaSpinControl;
        NISpinControl myRedSpinControl; 
        NISpinControl myGreenSpinControl; 
        NISpinControl myBlueSpinControl;
        /// <summary>
        /// Fourth component of the RGBT vector, on a 0..100 scale; it is looked up under the name
        /// "RGBAlphaSpinControl".
        /// </summary>
        NISpinControl myRGBTintSpinControl;
        NIButton      myColorPickerButton;
        NICheckbox    myUseAlphaWithColliderCheckbox; 
        NICheckbox    myEnableAtRuntimeCheckbox; 
        NICheckbox    myStopAnimationCheckbox;
        NICheckbox    myVisibleCheckbox;
        NICheckbox    myEnableTilingCheckbox;
        NISpinControl myTilingScaleXSpinControl;
        NISpinControl myTilingScaleYSpinControl;

        /// <summary>
        /// Target of every edit; set by initialize, cleared by reset.
        /// </summary>
        protected MeshAnimator myCurrentMeshAnimator;

        /// <summary>
        /// The layout is loaded and attached before base.onCreated and before the getChildByName
        /// lookups, so those lookups run against the loaded controls.
        /// </summary>
        protected override void onCreated()
        {
            myComponentPanelName = "MeshAnimatorComp.";
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorMeshAnimatorComponentPanelPath);
            addChild(myPanel, Vector3.zero);

            base.onCreated();

            // Each name must match a control in the layout file; if a lookup returns null, the
            // delegate registrations below throw on that field.
            myMeshAnimatorSequenceList = getChildByName<NIDropDownList>("MeshAnimatorSequenceList");

            myOrientationSpinControl    = getChildByName<NISpinControl>("OrientationSpinControl");
            myFpsSpinControl            = getChildByName<NISpinControl>("FpsSpinControl");
            myHueSpinControl            = getChildByName<NISpinControl>("HueSpinControl");
            mySaturationSpinControl     = getChildByName<NISpinControl>("SaturationSpinControl");
            myLightnessSpinControl      = getChildByName<NISpinControl>("LightnessSpinControl");
            myAlphaSpinControl          = getChildByName<NISpinControl>("AlphaSpinControl");
            myRedSpinControl            = getChildByName<NISpinControl>("RedSpinControl");
            myGreenSpinControl          = getChildByName<NISpinControl>("GreenSpinControl");
            myBlueSpinControl           = getChildByName<NISpinControl>("BlueSpinControl");
            myRGBTintSpinControl        = getChildByName<NISpinControl>("RGBAlphaSpinControl");
            myColorPickerButton         = getChildByName<NIButton>("ColorPickerButton");
            myUseAlphaWithColliderCheckbox = getChildByName<NICheckbox>("UseAlphaWithColliderCheckbox");
            myEnableAtRuntimeCheckbox   = getChildByName<NICheckbox>("EnableAtRuntimeCheckbox");
            myStopAnimationCheckbox     = getChildByName<NICheckbox>("StopAnimationCheckbox");
            myVisibleCheckbox           = getChildByName<NICheckbox>("VisibleCheckbox");
            myEnableTilingCheckbox      = getChildByName<NICheckbox>("EnableTilingCheckbox");
            myTilingScaleXSpinControl   = getChildByName<NISpinControl>("TilingScaleXSpinControl");
            myTilingScaleYSpinControl   = getChildByName<NISpinControl>("TilingScaleYSpinControl");

            // After switching sequence, the orientation control is re-read from the animator's
            // camera index, and an event tells other editor listeners the sequence changed.
            myMeshAnimatorSequenceList.setOnSelectItemDelegate(delegate() 
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.setSequence(myMeshAnimatorSequenceList.getSelectedItemIndex());
                    initOrientationList(myCurrentMeshAnimator);

                    Core.eventRouter.fireEvent(new EditorMeshAnimatorSequenceChangedEvent());
                }
            });

            // The float value is truncated to an int camera index, e.g. 2.7 becomes 2.
            myOrientationSpinControl.setOnValueChangeDelegate(delegate(float value) 
            { 
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.setCameraIndex((int)value);
                }
            });

            // Frame rate is truncated to an int before it is stored on the current sequence.
            myFpsSpinControl.setOnValueChangeDelegate(delegate(float value) 
            { 
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.setCurrentSequenceFPS((int)value);
                }
            });

            // Each of the four HSBA handlers rebuilds the whole vector: its own channel comes from
            // the delegate argument and the other three are read back from their controls. Every
            // channel is converted with LevelEditorUtils before setHSBA. An
            // EditorUpdateKeyFrameEvent is then fired, which the RGB handlers below do not do.
            myHueSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float h = LevelEditorUtils.editorHueToUnityHue((int)value);
                    float s = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    float b = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    float a = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());
                    myCurrentMeshAnimator.setHSBA(new Vector4(h, s, b, a));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });
        
            // Same rebuild as the hue handler, with saturation taken from the argument.
            mySaturationSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float h = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    float s = LevelEditorUtils.editorSaturationToUnitySaturation((int)value);
                    float b = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    float a = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());
                    myCurrentMeshAnimator.setHSBA(new Vector4(h, s, b, a));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });
        
            // Same rebuild, with lightness taken from the argument.
            myLightnessSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float h = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    float s = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    float b = LevelEditorUtils.editorLightnessToUnityLightness((int)value);
                    float a = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());
                    myCurrentMeshAnimator.setHSBA(new Vector4(h, s, b, a));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });
        
            // Same rebuild, with alpha taken from the argument.
            myAlphaSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float h = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    float s = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    float b = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    float a = LevelEditorUtils.editorAlphaToUnityAlpha((int)value);
                    myCurrentMeshAnimator.setHSBA(new Vector4(h, s, b, a));

                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            });
        
            // The RGB handlers rebuild the full RGBT vector from all four controls, with this
            // channel from the argument. For example, R=255, G=128, B=0 and tint=50 give (1, about
            // 0.502, 0, 0.5).
            myRedSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float r = value / 255.0f;
                    float g = myGreenSpinControl.getValue() / 255.0f;
                    float b = myBlueSpinControl.getValue() / 255.0f;
                    float a = myRGBTintSpinControl.getValue() / 100.0f;
                    myCurrentMeshAnimator.setRGBT(new Vector4(r, g, b, a));
                }
            });
        
            // Same rebuild, with green taken from the argument.
            myGreenSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float r = myRedSpinControl.getValue() / 255.0f;
                    float g = value / 255.0f;
                    float b = myBlueSpinControl.getValue() / 255.0f;
                    float a = myRGBTintSpinControl.getValue() / 100.0f;
                    myCurrentMeshAnimator.setRGBT(new Vector4(r, g, b, a));
                }
            });
            
            // Same rebuild, with blue taken from the argument.
            myBlueSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float r = myRedSpinControl.getValue() / 255.0f;
                    float g = myGreenSpinControl.getValue() / 255.0f;
                    float b = value / 255.0f;
                    float a = myRGBTintSpinControl.getValue() / 100.0f;
                    myCurrentMeshAnimator.setRGBT(new Vector4(r, g, b, a));
                }
            }); 
            
            // The tint is divided by 100 rather than 255, so 75 becomes 0.75.
            myRGBTintSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                if (myCurrentMeshAnimator != null)
                {
                    float r = myRedSpinControl.getValue() / 255.0f;
                    float g = myGreenSpinControl.getValue() / 255.0f;
                    float b = myBlueSpinControl.getValue() / 255.0f;
                    float a = value / 100.0f;
                    myCurrentMeshAnimator.setRGBT(new Vector4(r, g, b, a));
                }
            });

            // Listeners are cleared first so the button ends up with only the one added here.
            myColorPickerButton.removeAllListeners();
            myColorPickerButton.addListener(delegate (NIButtonBase btn) {
                // The picker opens seeded with the current control values scaled to 0..1. Its
                // callback applies the chosen color to the animator and writes the channels back
                // in control units, e.g. color.a of 0.25 becomes a tint of 25.
                ColorPickerWindow.create(
                    new Color(myRedSpinControl.getValue() / 255.0f, 
                        myGreenSpinControl.getValue() / 255.0f, 
                        myBlueSpinControl.getValue() / 255.0f,
                        myRGBTintSpinControl.getValue() / 100.0f),
                    delegate (Color color) 
                    {
                        // Only the animator write is guarded; the four spin controls are updated
                        // even when no animator is bound.
                        if (myCurrentMeshAnimator != null)
                            myCurrentMeshAnimator.setRGBT(new Vector4(color.r, color.g, color.b, color.a)); 
                        myRedSpinControl.setValue(color.r * 255.0f);
                        myGreenSpinControl.setValue(color.g * 255.0f);
                        myBlueSpinControl.setValue(color.b * 255.0f);
                        myRGBTintSpinControl.setValue(color.a * 100.0f);
                    }
                );
            });

            // These checkboxes copy their checked state onto the animator's base object when
            // clicked; isChecked is read inside the listener, after the click.
            myUseAlphaWithColliderCheckbox.addListener(delegate(NIButtonBase btn)
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.getBaseObject().useAlphaWithCollider = myUseAlphaWithColliderCheckbox.isChecked();  
                }
            });

            myEnableAtRuntimeCheckbox.addListener(delegate(NIButtonBase btn)
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.getBaseObject().enableAtRuntime = myEnableAtRuntimeCheckbox.isChecked();  
                }
            });

            // The flag is stored on the base object, and the animator is also stopped or played at
            // once so the editor view matches the flag.
            myStopAnimationCheckbox.addListener(delegate(NIButtonBase btn)
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.getBaseObject().stopAnimation = myStopAnimationCheckbox.isChecked();
                    if (myStopAnimationCheckbox.isChecked())
                    {
                        myCurrentMeshAnimator.stop();
                    }
                    else
                    {
                        myCurrentMeshAnimator.play();
                    }
                }
            });

            // Visibility is set on the animator itself, not on the base object like the flags
            // above.
            myVisibleCheckbox.addListener(delegate (NIButtonBase btn)
            {
                if (myCurrentMeshAnimator != null)
                {
                    myCurrentMeshAnimator.Visible = myVisibleCheckbox.isChecked();
                }
            });

            // All three tiling controls route through setupTiling, which reads the current state
            // of all three, so changing any one reapplies the full tiling.
            myEnableTilingCheckbox.addListener(delegate(NIButtonBase btn)
            {
                setupTiling();
            });

            myTilingScaleXSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                setupTiling();
            });
            
            myTilingScaleYSpinControl.setOnValueChangeDelegate(delegate(float value)
            {
                setupTiling();
            });
        }

        /// <summary>
        /// The dropdown and spin controls use setReadOnly(value), while the buttons and checkboxes
        /// use setEnabled(!value); calling with no argument locks everything.
        /// </summary>
        public override void setReadOnly(bool value = true)
        {
            base.setReadOnly(value);

            myMeshAnimatorSequenceList.setReadOnly(value);
            myOrientationSpinControl.setReadOnly(value);
            myFpsSpinControl.setReadOnly(value);
            myHueSpinControl.setReadOnly(value);
            mySaturationSpinControl.setReadOnly(value);
            myLightnessSpinControl.setReadOnly(value);
            myAlphaSpinControl.setReadOnly(value);
            myRedSpinControl.setReadOnly(value);
            myGreenSpinControl.setReadOnly(value);
            myBlueSpinControl.setReadOnly(value);
            myRGBTintSpinControl.setReadOnly(value);
            myColorPickerButton.setEnabled(!value);
            myUseAlphaWithColliderCheckbox.setEnabled(!value);
            myEnableAtRuntimeCheckbox.setEnabled(!value);
            myStopAnimationCheckbox.setEnabled(!value);
            myVisibleCheckbox.setEnabled(!value);
            myEnableTilingCheckbox.setEnabled(!value);
            myTilingScaleXSpinControl.setReadOnly(value);
            myTilingScaleYSpinControl.setReadOnly(value);
        }

        /// <summary>
        /// Dropping the animator reference after the base reset means later control events no
        /// longer write to the previous animator.
        /// </summary>
        public override void reset()
        {
            base.reset();
            myCurrentMeshAnimator = null;
        }

        /// <summary>
        /// Finds the entity's MeshAnimatorComponent by its index; an entity without one yields
        /// false and leaves the panel's state unchanged.
        /// </summary>
        public bool initialize(Entity entity)
        {
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (meshAnimatorComponent != null)
            {
                return initialize(meshAnimatorComponent.meshAnimator);
            }

            return false;
        }

        /// <summary>
        /// The animator is stored before the fold check, so a folded panel still targets it but
        /// keeps stale control values and returns true. A null animator is stored too, which
        /// disables the handlers' animator writes, and the method returns false.
        /// </summary>
        public virtual bool initialize(MeshAnimator meshAnimator)
        {
            myCurrentMeshAnimator = meshAnimator;

            if (checkIsFolded())
            {
                return true;
            }

            if (meshAnimator != null)
            {
                // The dropdown is filled with the sequences before the current index is selected,
                // so the index refers to the new items.
                myMeshAnimatorSequenceList.initialize(meshAnimator.getSequences());
                myMeshAnimatorSequenceList.setSelectedItemIndex(meshAnimator.getCurrentSequenceIndex());

                initOrientationList(meshAnimator);

                myFpsSpinControl.setValue(meshAnimator.getCurrentSequenceFPS());

                // Uses the inverse LevelEditorUtils conversions of those in the HSBA handlers, so
                // stored values map back to the editor scale.
                Vector4 hsbaValue = meshAnimator.getHSBA();
                myHueSpinControl.setValue(LevelEditorUtils.unityHueToEditorHue(hsbaValue.x));
                mySaturationSpinControl.setValue(LevelEditorUtils.unitySaturationToEditorSaturation(hsbaValue.y));
                myLightnessSpinControl.setValue(LevelEditorUtils.unityLightnessToEditorLightness(hsbaValue.z));
                myAlphaSpinControl.setValue(LevelEditorUtils.unityAlphaToEditorAlpha(hsbaValue.w));

                // Scales back to control units: channels by 255, tint by 100, e.g. a stored tint
                // of 0.5 shows as 50.
                Vector4 rgbaValue = meshAnimator.getRGBT();
                myRedSpinControl.setValue(rgbaValue.x * 255);
                myGreenSpinControl.setValue(rgbaValue.y * 255);
                myBlueSpinControl.setValue(rgbaValue.z * 255);
                myRGBTintSpinControl.setValue(rgbaValue.w * 100); 

                myUseAlphaWithColliderCheckbox.setChecked(meshAnimator.getBaseObject().useAlphaWithCollider);
                myEnableAtRuntimeCheckbox.setChecked(meshAnimator.getBaseObject().enableAtRuntime);
                myStopAnimationCheckbox.setChecked(meshAnimator.getBaseObject().stopAnimation);
                myVisibleCheckbox.setChecked(meshAnimator.Visible);

                // Tiling controls are only refreshed when the animator is a MeshAnimatorImpl;
                // otherwise they keep whatever values they held before.
                MeshAnimatorImpl impl = meshAnimator as MeshAnimatorImpl;
                if (impl != null)
                { 
                    myEnableTilingCheckbox.setChecked(impl.isTiled()); 
                    myTilingScaleXSpinControl.setValue(impl.getTilingScaleX());
                    myTilingScaleYSpinControl.setValue(impl.getTilingScaleY());
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the animator's current camera index into the orientation control; it does nothing
        /// if either the animator or the control is null. The false argument is passed to setValue
        /// together with the index.
        /// </summary>
        void initOrientationList(MeshAnimator meshAnimator)
        {
            if (meshAnimator != null && myOrientationSpinControl != null)
            {
                myOrientationSpinControl.setValue(meshAnimator.getCameraIndex(), false);
            }
        }


        /// <summary>
        /// When the checkbox is checked, the current X and Y scales are applied; when unchecked,
        /// tiling is reset. Nothing happens unless an animator is bound and it is a
        /// MeshAnimatorImpl.
        /// </summary>
        public void setupTiling()
        {
            if (myCurrentMeshAnimator != null)
            {
                MeshAnimatorImpl impl = myCurrentMeshAnimator as MeshAnimatorImpl;
                if (impl != null)
                { 
                    if (myEnableTilingCheckbox.isChecked())
                    {
                        impl.tiling(myTilingScaleXSpinControl.getValue(), myTilingScaleYSpinControl.getValue());
                    }
                    else
                    {
                        impl.resetTiling();
                    }
                }
            }
        }
    }
}
