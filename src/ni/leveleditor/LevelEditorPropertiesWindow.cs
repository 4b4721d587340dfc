/*
 * Drives the level editor's properties window for the current selection. onCreated builds every
 * property panel once as a hidden child; later calls only initialize, position and show them.
 * setupComponents clears the window, resets a running Y cursor and, for a single selected entity,
 * fills in the title and decor checkbox, places the descriptor indicator and stacks each panel
 * whose initialize accepts the entity. When more than one entity is selected, it shows the
 * multiple-selection panel instead. Each stacked panel lowers myCurrentComponentY by its own
 * height and gets a Z offset that grows with the number of panels already listed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ni.leveleditor.meshanimator;
using ni.ui;
using ni.resources;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;
using ni.game.based.text;
using ni.game.spots;
using ni.game;
using ni.ee;
using ni.animation.mesh;
using ni.ee.components;
using ni.utils.debug;
using JetBrains.Annotations;
using ni.animation;
using ni.utils;
using ni.utils.math;

namespace ni.leveleditor
{
	public class LevelEditorPropertiesWindow : LevelEditorAdditionalWindow
	{
		private DescriptorIndicatorPanel myDescriptorIndicatorPanel ;
		private LayerComponentPanel myLayerComponentPanel;
		private DotsListPanel myDotsListPanel;
		private GlobalDotPanel myGlobalDotPanel;
		private LocalDotPanel myLocalDotPanel;
		private MeshAnimatorComponentPanel myMeshAnimatorComponentPanel;
		private TagsPanel myTagsComponentPanel;
		private NameComponentPanel myNameComponentPanel;
		private TransformPropertiesPanel myTransformPropertiesPanel;
		private MultipleSelectedObjectsPanel myMultipleSelectedObjectsPanel;
		/// <summary>
		/// Mirrors the selected object's serializer isDecor flag; it is shown only when the entity
		/// has a SerializerComponent.
		/// </summary>
		private NICheckbox myDecorCheckbox;
		private TextObjectTMP myDecorLabel;

		/// <summary>
		/// All panels are created here and stay hidden until setupComponents activates them, so the
		/// same instances are reused for every selection.
		/// </summary>
		protected override void onCreated()
		{
			base.onCreated();

			myDecorCheckbox = getChildByName<NICheckbox>("DecorCheckbox");
			myDecorCheckbox.setActive(false);

			myDecorLabel = getChildByName<TextObjectTMP> ("DecorLabel");
			myDecorLabel.setActive (false);

			myDescriptorIndicatorPanel = createObject<DescriptorIndicatorPanel>();
			addChild(myDescriptorIndicatorPanel, Vector3.zero);
			myDescriptorIndicatorPanel.setActive(false);

			myLayerComponentPanel = createObject<LayerComponentPanel>();
			addChild(myLayerComponentPanel, Vector3.zero);
			myLayerComponentPanel.setActive(false);

			myMeshAnimatorComponentPanel = createObject<MeshAnimatorComponentPanel>();
			addChild(myMeshAnimatorComponentPanel, Vector3.zero);
			myMeshAnimatorComponentPanel.setActive(false);

			myDotsListPanel = createObject<DotsListPanel>();
			addChild(myDotsListPanel, Vector3.zero);
			myDotsListPanel.setActive(false);

			myGlobalDotPanel = createObject<GlobalDotPanel>();
			addChild(myGlobalDotPanel, Vector3.zero);
			myGlobalDotPanel.setActive(false);

			myLocalDotPanel = createObject<LocalDotPanel>();
			addChild(myLocalDotPanel, Vector3.zero);
			myLocalDotPanel.setActive(false);

			myTagsComponentPanel = createObject<TagsPanel>();
			addChild(myTagsComponentPanel, Vector3.zero);
			myTagsComponentPanel.setActive(false);

			myNameComponentPanel = createObject<NameComponentPanel>();
			addChild(myNameComponentPanel, Vector3.zero);
			myNameComponentPanel.setActive(false);

			myTransformPropertiesPanel = createObject<TransformPropertiesPanel>();
			addChild(myTransformPropertiesPanel, Vector3.zero);
			myTransformPropertiesPanel.setActive(false);

			myMultipleSelectedObjectsPanel = createObject<MultipleSelectedObjectsPanel>();
			addChild(myMultipleSelectedObjectsPanel, Vector3.zero);
			myMultipleSelectedObjectsPanel.setActive(false);
		}

		public override void clearProperties()
		{
			base.clearProperties();

			setTextAsIs("TitleText", String.Empty);

			myDecorCheckbox.setActive(false);
			// setupSerializerComponent adds a fresh listener on each setup. Removing the old ones
			// keeps a click from also writing isDecor into a previously selected serializer.
			myDecorCheckbox.removeAllListeners();
			myDecorLabel.setActive (false);

			// The descriptor indicator is placed outside myPropertyList, so it has to be hidden on
			// its own.
			myDescriptorIndicatorPanel.setActive(false);
			foreach(EditorPropertiesPanel panel in myPropertyList)
			{
				panel.setActive(false);
			}
			// Emptying the list resets the stacking: the next setup starts with Z offset 0 and no
			// hidden panels left in the list.
			myPropertyList.Clear();
		}

		public override void setupComponents()
		{
			clearProperties();
			// The stacking cursor starts at 430 * 0.01 = 4.3 and moves down as panels are added.
			myCurrentComponentY = 430 * 0.01f;

			Entity ent = CheatManager.getLevelEditor().getSelectedEntity();
			if (ent != null)
			{
				// Panels are stacked in the order they are set up, so reordering these calls
				// changes their vertical order.
				setupSerializerComponent();
				setupDescriptorComponent();

				// initialize reports whether the panel applies to this entity; only then is it
				// added to the shown stack.
				if (myTransformPropertiesPanel.initialize(ent))
				{
					addPanelToShowList(myTransformPropertiesPanel);
				}
				if (myLayerComponentPanel.initialize(ent))
				{
					addPanelToShowList(myLayerComponentPanel);
				}
				setupDotsComponent();

				if (myNameComponentPanel.initialize(ent))
				{
					addPanelToShowList(myNameComponentPanel);
				}
                if (myMeshAnimatorComponentPanel.initialize(ent))
                {
                    addPanelToShowList(myMeshAnimatorComponentPanel);
                }
                if (myTagsComponentPanel.initialize(ent))
				{
					addPanelToShowList(myTagsComponentPanel);
				}
			}
			else if (CheatManager.getLevelEditor().getSelectedEntitiesCount() > 1)
			{
				// With no single selected entity and at most one selected, the window stays empty
				// after clearProperties.
				setupMultipleSelectedObjectsPanel();
			}
		}

		public void updateDescriptorIndicators()
		{
			// Refreshes the indicator contents without moving or showing the panel.
			myDescriptorIndicatorPanel.initialize();
		}

		private void setupDescriptorComponent()
		{
			myDescriptorIndicatorPanel.initialize();
			// Placed on the decor checkbox row at x 0.46, outside the stack, so it does not use up
			// myCurrentComponentY.
			myDescriptorIndicatorPanel.transform.localPosition = new Vector3(0.46f, myDecorCheckbox.transform.localPosition.y, -0.1f);
			myDescriptorIndicatorPanel.setActive(true);
		}

		private void setupDotsListPanel()
		{
			Entity ent = CheatManager.getLevelEditor().getSelectedEntity();
			if (ent != null && ent.hasComponent(DotsComponent.index))
            {
				DotsComponent dotsComp = ent.getComponent<DotsComponent>(DotsComponent.index);
				if (dotsComp != null)
				{
					// The panel receives a new list filled from the component's dots.
					myDotsListPanel.initialize(dotsComp.myDots.loadToList(new List<Dot>()));
					// Z is -0.1 plus 0.01 per panel already listed. For example, with two panels
					// listed it sits at -0.08.
					myDotsListPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
					myPropertyList.Add(myDotsListPanel);
					myDotsListPanel.setActive(true);

					// Moves the cursor below this panel so the next one stacks underneath.
					myCurrentComponentY -= myDotsListPanel.getPanelHeight();
				}
			}
		}

		private void setupDotsComponent()
		{
			setupDotsListPanel();

			Dot selectedDot = CheatManager.getLevelEditor().mySelectedDot;
			// getSelectedEntity is non-null here because this method is called only from the
			// single-entity branch of setupComponents. A selected dot is shown only for an entity
			// with a DotsComponent.
			if (selectedDot != null && CheatManager.getLevelEditor().getSelectedEntity().hasComponent(DotsComponent.index))
			{
				myGlobalDotPanel.initialize(selectedDot);
				myGlobalDotPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myGlobalDotPanel);
				myGlobalDotPanel.setActive(true);

				myCurrentComponentY -= myGlobalDotPanel.getPanelHeight();

				// Global dots get only the global panel; the local panel stays hidden.
				if (DotsComponent.isGlobalDot(selectedDot))
				{
					myLocalDotPanel.setActive(false);
				}
				else
				{
					myLocalDotPanel.initialize(selectedDot);
					myLocalDotPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
					myPropertyList.Add(myLocalDotPanel);
					myLocalDotPanel.setActive(true);

					myCurrentComponentY -= myLocalDotPanel.getPanelHeight();
				}
			}
		}

		private void setupSerializerComponent()
		{
			// Needs a selected entity; when it has no serializer, the title stays empty and the
			// decor controls stay hidden.
			SerializerComponent serializerComponent = CheatManager.getLevelEditor().getSelectedEntity().getComponent<SerializerComponent>(SerializerComponent.index);
			if (serializerComponent != null)
			{
				setTextAsIs("TitleText", serializerComponent.mySerializer.getObjectType().String);
				myDecorCheckbox.setActive(true);
				myDecorLabel.setActive(true);
				myDecorCheckbox.setChecked(serializerComponent.mySerializer.isDecor);
				// The listener captures this serializer component and copies the checkbox state
				// into isDecor on each click.
				myDecorCheckbox.addListener((NIButtonBase btn) =>
				{
					serializerComponent.mySerializer.isDecor = myDecorCheckbox.isChecked();
				});
			}
		}

		public void updateTransformProperty()
		{
			if (myTransformPropertiesPanel != null)
			{
				// Refreshes the transform panel's position fields from the entity without
				// rebuilding the window.
				myTransformPropertiesPanel.updatePosition();
			}
		}

		public void setupMultipleSelectedObjectsPanel()
		{
			// Checked again here because the method is public and may be called outside
			// setupComponents.
			if (CheatManager.getLevelEditor().getSelectedEntitiesCount() > 1)
			{
				myMultipleSelectedObjectsPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myMultipleSelectedObjectsPanel);
				myMultipleSelectedObjectsPanel.setActive(true);

				myCurrentComponentY -= myMultipleSelectedObjectsPanel.getPanelHeight();
			}
		}
    }

	/// <summary>
	/// Edits the selected dot's Z position and data string, using a layout loaded from a window
	/// file. Changing the data rebuilds the entity's dots and reselects the same dot. Picking a
	/// type from the list asks for confirmation first when the input field holds text that is not a
	/// known dot type.
	/// </summary>
	public class LocalDotPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorLocalDotsPropertiesPath = Str.create("Data/windows/EditorLocalDotsProperties");

		private InputFieldObject myDotInputField;
		private NIDropDownList myDotsDataList;
		private NISpinControl mySpinZ;

		protected override void onCreated()
		{
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>("EditorLocalDotsProperties");
			myPanel.loadFromFile(strEditorLocalDotsPropertiesPath);
			addChild(myPanel, Vector3.zero);

			mySpinZ = getChildByName<NISpinControl>("PositionZSpin");
			// Only the dot's Z is written here; unlike data edits, the dots are not recreated.
			mySpinZ.setOnValueChangeDelegate((float value) =>
			{
				Dot dot = CheatManager.getLevelEditor().mySelectedDot;
				if(dot != null)
				{
					dot.myPosition = dot.myPosition.SetZ(value);
				}
			});

			myDotInputField = getChildByName<InputFieldObject>("DotInputField");
			myDotInputField.setOnValueChangedDelegate(delegate
			{
				Dot dot = CheatManager.getLevelEditor().mySelectedDot;
				if(dot != null)
				{
					dot.myData = Str.create(myDotInputField.getText());
					// Dots are recreated from the new data and then the same Dot object is
					// selected again, which keeps the editor's selection on it.
					EditorEntityUtils._editor_recreate_dots(CheatManager.getLevelEditor().getSelectedEntity(), CheatManager.getLevelEditor());
					CheatManager.getLevelEditor().selectDot(dot);
				}
			});

            myDotsDataList = getChildByName<NIDropDownList>("DotsDataList");
            myDotsDataList.setOnSelectItemDelegate(delegate
            {
                // Custom text, meaning text that isValidString accepts and that is not among
                // getDotTypes, is not overwritten directly; a Yes/No confirmation window is opened
                // first.
                if (StringUtils.isValidString(myDotInputField.getText()) && !DotsComponent.getDotTypes().Contains(Str.create(myDotInputField.getText())))
                {
                    ConfirmationWindowMesh replaceDotTypeConfirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create(SystemConstants.ConfirmationWindowPath), WindowType.System);
                    replaceDotTypeConfirmationWindow.setFirstText("%REPLACE_DOT_TYPE?%");
                    replaceDotTypeConfirmationWindow.setActionButtonText("%YES_BTN%");
                    replaceDotTypeConfirmationWindow.setCancelButtonText("%NO_BTN%");
                    replaceDotTypeConfirmationWindow.setActionDelegate(delegate
                    {
                        Dot dot = CheatManager.getLevelEditor().mySelectedDot;
                        if (dot != null)
                        {
                            dot.myData = myDotsDataList.getSelectedItem();
                            myDotInputField.setText(myDotsDataList.getSelectedItem().String);
                            EditorEntityUtils._editor_recreate_dots(CheatManager.getLevelEditor().getSelectedEntity(), CheatManager.getLevelEditor());
                            CheatManager.getLevelEditor().selectDot(dot);
                        }
                        // The confirmation window is destroyed after the action runs, even when no
                        // dot is selected.
                        replaceDotTypeConfirmationWindow.destroy();
                    });
                }
                else
                {
					Dot dot = CheatManager.getLevelEditor().mySelectedDot;
					if (dot != null)
					{
						dot.myData = myDotsDataList.getSelectedItem();
						myDotInputField.setText(myDotsDataList.getSelectedItem().String);
						EditorEntityUtils._editor_recreate_dots(CheatManager.getLevelEditor().getSelectedEntity(), CheatManager.getLevelEditor());
						CheatManager.getLevelEditor().selectDot(dot);
					}
				}
            });
        }

        /// <summary>
        /// Fills the list with all known dot types and syncs the list, input field and Z spin to
        /// the given dot; the dot must not be null.
        /// </summary>
        public void initialize(Dot dot)
		{
            myDotsDataList.initialize(DotsComponent.getDotTypes());
            myDotsDataList.setSelectedItem(dot.myData);

			myDotInputField.setText(dot.myData.String);

			mySpinZ.setValue(dot.myPosition.z, false);
		}
	}
}
