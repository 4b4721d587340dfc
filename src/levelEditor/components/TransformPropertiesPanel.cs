/*
 * Edits an entity's transform in the level editor through spin controls for position, scale and
 * two angles, plus flip and center buttons. onCreated loads the panel layout and looks up the
 * controls by name. initialize then binds them to the entity's TransformDataComponent, showing
 * scale and angles relative to a per-object-type registry item and converting values back when the
 * user edits them. Each edit writes the component and fires an EditorUpdateKeyFrameEvent. The
 * handlers read the component through a field, so they act on whichever component the latest
 * successful initialize bound, and updatePosition re-reads the position from that same field.
 */
namespace ni.leveleditor
{
    using ni.ee.components;
    using ni.game.based.ui;
    using ni.leveleditor.meshanimator;
    using ni.utils.str;
    using ni.ui;
    using ni.ee;
    using UnityEngine;

    public class TransformPropertiesPanel : EditorPropertiesPanel
    {
        private NISpinControl myPositionXControl;
        private NISpinControl myPositionYControl;
        private NISpinControl myScaleXControl;
        private NISpinControl myScaleYControl;
        private NISpinControl myXYAngleControl;
        private NISpinControl myXZAngleControl;

        private NIButton myFlipXButton;
        private NIButton myFlipYButton;
        private NIButton myCenterButton;

        /// <summary>
        /// Set only when initialize finds a transform component and null until then, which is what
        /// updatePosition checks.
        /// </summary>
        private TransformDataComponent myTransformDataComponent;

        /// <summary>
        /// Path of the layout file loaded in onCreated, created once for all panels.
        /// </summary>
        private static readonly Str strEditorTransformPropertiesPanel = Str.create("Data/windows/EditorTransformPropertiesPanel");

        public TransformPropertiesPanel()
        {
        }

        /// <summary>
        /// The named controls are looked up only after the layout file has been loaded and attached
        /// as a child panel.
        /// </summary>
        protected override void onCreated()
        {
            myComponentPanelName = "TransformDataComp.";
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorTransformPropertiesPanel);
            addChild(myPanel);

            base.onCreated();
            myPositionXControl = getChildByName<NISpinControl>("PositionXSpin");
            myPositionYControl = getChildByName<NISpinControl>("PositionYSpin");
            myScaleXControl = getChildByName<NISpinControl>("ScaleXSpin");
            myScaleYControl = getChildByName<NISpinControl>("ScaleYSpin");
            myXYAngleControl = getChildByName<NISpinControl>("XYAngleSpin");
            myXZAngleControl = getChildByName<NISpinControl>("XZAngleSpin");
            myFlipXButton = getChildByName<NIButton>("FlipXButton");
            myFlipYButton = getChildByName<NIButton>("FlipYButton");
            myCenterButton = getChildByName<NIButton>("CenterButton");
        }

        /// <summary>
        /// The spin controls take the read-only flag directly, while the buttons take its inverse,
        /// so read-only mode disables flip and center.
        /// </summary>
        public override void setReadOnly(bool value = true)
        {
            base.setReadOnly(value);
            myPositionXControl.setReadOnly(value);
            myPositionYControl.setReadOnly(value);
            myScaleXControl.setReadOnly(value);
            myScaleYControl.setReadOnly(value);
            myXYAngleControl.setReadOnly(value);
            myXZAngleControl.setReadOnly(value);
            myFlipXButton.setEnabled(!value);
            myFlipYButton.setEnabled(!value);
            myCenterButton.setEnabled(!value);
        }

        /// <summary>
        /// Returns true when the panel is folded, without binding anything, or when the entity has
        /// a TransformDataComponent. Returns false otherwise, and in that case the controls keep
        /// their earlier bindings.
        /// </summary>
        public bool initialize(Entity entity)
        {
            if (checkIsFolded())
            {
                return true;
            }
            TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (transformDataComponent != null)
            {
                // Start
                myTransformDataComponent = transformDataComponent;

                // Position
                myPositionXControl.setValue(myTransformDataComponent.x, true);
                myPositionXControl.setOnValueChangeDelegate((value) =>
                {
                    myTransformDataComponent.x = value;
                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                });

                myPositionYControl.setValue(myTransformDataComponent.y, true);
                myPositionYControl.setOnValueChangeDelegate((value) =>
                {
                    myTransformDataComponent.y = value;
                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                });

                // Scale
                Str objectType = Str.Empty;
                // Without a SerializerComponent, the registry is queried with the empty object
                // type.
                SerializerComponent serializerComponent = entity.getComponent<SerializerComponent>(SerializerComponent.index);
                if (serializerComponent != null)
                {
                    objectType = serializerComponent.mySerializer.getObjectType();
                }

                // regItem holds per-type scale and angle offsets. The panel shows scale divided by
                // ScaleX or ScaleY and angles minus XYAngle or XZAngle, and each edit applies the
                // inverse.
                var regItem = TransformDataComponent.getTransformDataRegistryItem(objectType);

                myScaleXControl.setOnValueChangeDelegate
                (
                    (value) =>
                    {
                        // Example: with regItem.ScaleX at 2, an entered 1.5 is stored as a scale
                        // of 3. When the mesh animator is tiled, its tiling is invoked before the
                        // new scale is set.
                        float newScaleX = value * regItem.ScaleX;
                        if (mac != null && mac.meshAnimator.isTiled())
                            ((ni.animation.mesh.MeshAnimatorImpl) mac.meshAnimator).tiling();
                        myTransformDataComponent.setScaleX(newScaleX);
                        Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                    }
                );
                // Shows the stored scale in relative units, e.g. a stored 3 with ScaleX 2 shows as
                // 1.5.
                myScaleXControl.setValue(myTransformDataComponent.getScaleX() / regItem.ScaleX, false);

                myScaleYControl.setOnValueChangeDelegate
                (
                    (value) =>
                    {
                        float newScaleY = value * regItem.ScaleY;
                        if (mac != null && mac.meshAnimator.isTiled())
                            ((ni.animation.mesh.MeshAnimatorImpl) mac.meshAnimator).tiling();
                        myTransformDataComponent.setScaleY(newScaleY);
                        Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                    }
                );
                myScaleYControl.setValue(myTransformDataComponent.getScaleY() / regItem.ScaleY, false);

                // Angles
                float preXYAngle = TransformDataComponent.normalizeAngle(myTransformDataComponent.getXYAngle() - regItem.XYAngle);
                // Angles are shown as the stored angle minus the registry offset, normalized and
                // rounded to whole degrees. For example, a stored 120 with XYAngle 90 gives 30
                // before normalizing.
                myXYAngleControl.setOnValueUpdateDelegate(
                    (value) =>
                    {
                        // The entered value is normalized and written back to the control so the
                        // spin shows the normalized angle. It is then stored with the offset
                        // re-added, and the normalized value is returned.
                        value = TransformDataComponent.normalizeAngle(value);
                        myXYAngleControl.setValue(value, false);
                        myTransformDataComponent.setXYAngle(value + regItem.XYAngle);
                        Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                        return value;
                    });
				myXYAngleControl.setValue(Mathf.Round(preXYAngle), true);

				// Same mapping for the XZ angle, using regItem.XZAngle as the offset.
				float preXZAngle = TransformDataComponent.normalizeAngle(myTransformDataComponent.getXZAngle() - regItem.XZAngle);
                myXZAngleControl.setOnValueUpdateDelegate(
                    (value) =>
                    {
                        value = TransformDataComponent.normalizeAngle(value);
                        myXZAngleControl.setValue(value, false);
                        myTransformDataComponent.setXZAngle(value + regItem.XZAngle);
                        Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                        return value;
                    });
                myXZAngleControl.setValue(Mathf.Round(preXZAngle), true);

                // Flip
                myFlipXButton.removeAllListeners();
                // Flip X negates the relative X scale, mirrors both angles as 360 minus the shown
                // value (30 becomes 330), and rebuilds the entity's editor dots. This handler
                // changes only the controls and calls no component setter itself.
                myFlipXButton.addListener((btn) =>
                {
                    float value = myTransformDataComponent.getScaleX() / regItem.ScaleX;
                    value = -value;
                    myScaleXControl.setValue(value, true);
                    myXYAngleControl.setValue(360.0f - myXYAngleControl.getValue(), true);
                    myXZAngleControl.setValue(360.0f - myXZAngleControl.getValue(), true);
                    EditorEntityUtils._editor_recreate_dots(entity, CheatManager.getLevelEditor());
                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            );

                myFlipYButton.removeAllListeners();
                // Flip Y negates the relative Y scale but mirrors only the XY angle, leaving XZ
                // unchanged.
                myFlipYButton.addListener((btn) =>
                {
                    float value = myTransformDataComponent.getScaleY() / regItem.ScaleY;
                    value = -value;
                    myScaleYControl.setValue(value, true);
                    myXYAngleControl.setValue(360.0f - myXYAngleControl.getValue(), true);
                    EditorEntityUtils._editor_recreate_dots(entity, CheatManager.getLevelEditor());
                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            );

                myCenterButton.removeAllListeners();
                // Centering sets both position spins to 0; the component is not written here
                // directly.
                myCenterButton.addListener((btn) =>
                {
                    myPositionXControl.setValue(0.0f, true);
                    myPositionYControl.setValue(0.0f, true);
                    Core.eventRouter.fireEvent(new EditorUpdateKeyFrameEvent());
                }
            );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes both position spins from the bound component. Does nothing before the first
        /// successful initialize.
        /// </summary>
        public void updatePosition()
        {
            if (myTransformDataComponent != null)
            {
                myPositionXControl.setValue(myTransformDataComponent.x, true);
                myPositionYControl.setValue(myTransformDataComponent.y, true);
            }
        }

    }
}
