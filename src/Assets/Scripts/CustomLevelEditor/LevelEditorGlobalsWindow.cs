/*
 * Edits global properties of the selected entities in the level editor through stacked panels. On
 * creation it builds four panels as hidden children and wires the apply, reset and
 * reset-to-defaults buttons. setupComponents clears the property list. For one selected entity it
 * shows the mesh-animator, transform and object-selector panels where they apply; for a
 * multi-selection it shows the multi-object panel. Apply, reset and single-entity
 * reset-to-defaults end with saveLevelToTempFileAndLoad. That saves the level to a temp file,
 * reloads it, and deletes the temp file when the next LevelLoadedEvent arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.utils.str;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.logic;
using ni.ee.components;
using ni.events;

namespace ni.leveleditor
{
	public class LevelEditorGlobalsWindow : LevelEditorPropertiesWindow
	{
		/// <summary>
		/// The `new` modifier hides the base class field of the same name. Code in the base class
		/// that reads its own myApplyButton or myMeshAnimatorPanel does not see the objects stored
		/// here.
		/// </summary>
		private new NIButton myApplyButton;
		private NIButton myResetButton;
		private NIButton myResetToDefaultsButton;

		private Str myCurrentObjectType;

		private new MeshAnimatorGlobalPropertiesPanel myMeshAnimatorPanel;
		private TransformGlobalPropertiesPanel myTransformGlobalPropertiesPanel;
		private ObjectSelectorGlobalPropertiesPanel myObjectSelectorPanel;
		private MultipleSelectedObjectsGlobalPanel myMultipleSelectedObjectsGlobalPanel;

		public LevelEditorGlobalsWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			myApplyButton = this.getChildByName<NIButton>("ApplyButton");
			// Applies every panel currently in the property list, skipping null entries, then
			// saves and reloads the level so the changes take effect.
			myApplyButton.addListener((NIButtonBase btn) => {
				for (int i = 0; i < myPropertyList.Count; i++)
				{
					EditorPropertiesPanel panel = myPropertyList[i];
					if(panel != null) panel.apply();
				}
				saveLevelToTempFileAndLoad();
			});

			myResetToDefaultsButton = this.getChildByName<NIButton>("ResetToDefaultsButton");
			myResetToDefaultsButton.addListener((NIButtonBase btn) => {
				// A single selected entity is checked first. In the multi-selection branch only
				// the shared panel is reset, and the level is not saved or reloaded.
				if(CheatManager.getLevelEditor().getSelectedEntity() != null) {
					if(myMeshAnimatorPanel != null) myMeshAnimatorPanel.resetToDefaults();
					if(myTransformGlobalPropertiesPanel != null) myTransformGlobalPropertiesPanel.resetToDefaults();
					if(myObjectSelectorPanel != null) myObjectSelectorPanel.resetToDefaults();
					saveLevelToTempFileAndLoad();
				} else if(CheatManager.getLevelEditor().getSelectedEntitiesCount() > 1 && myMultipleSelectedObjectsGlobalPanel != null) {
					myMultipleSelectedObjectsGlobalPanel.resetToDefaults();
				}
			});

			myResetButton = this.getChildByName<NIButton>("ResetButton");
			myResetButton.addListener((NIButtonBase btn) => {
				// Reset covers only the transform and object-selector panels; the mesh animator
				// panel is left untouched.
				if(myTransformGlobalPropertiesPanel != null) myTransformGlobalPropertiesPanel.resetData();
				if(myObjectSelectorPanel != null) myObjectSelectorPanel.resetData();
				saveLevelToTempFileAndLoad();
			});

			// Panels are created once and kept hidden; setupComponents shows only those that apply
			// to the current selection.
			myMeshAnimatorPanel = BaseObject.createObject<MeshAnimatorGlobalPropertiesPanel>(null, true);
			this.addChild(myMeshAnimatorPanel);
			myMeshAnimatorPanel.setActive(false);
			
			myMultipleSelectedObjectsGlobalPanel = BaseObject.createObject<MultipleSelectedObjectsGlobalPanel>(null, true);
			this.addChild(myMultipleSelectedObjectsGlobalPanel);
			myMultipleSelectedObjectsGlobalPanel.setActive(false);
			
			myTransformGlobalPropertiesPanel = BaseObject.createObject<TransformGlobalPropertiesPanel>(null, true);
			this.addChild(myTransformGlobalPropertiesPanel);
			myTransformGlobalPropertiesPanel.setActive(false);

			myObjectSelectorPanel = BaseObject.createObject<ObjectSelectorGlobalPropertiesPanel>(null, true);
			this.addChild(myObjectSelectorPanel);
			myObjectSelectorPanel.setActive(false);
		}

		public void saveLevelToTempFileAndLoad()
		{
			CheatManager.getLevelEditor().cheatSaveLevelToTempFile();
			CheatManager.getLevelEditor().loadLevelFromTempFileAndEnterEditorMode();
			// The variable is declared before it is assigned so that the lambda can capture it and
			// unlisten. The handler removes itself on the first LevelLoadedEvent, so each call
			// deletes the temp file once.
			IListenerHolder registerListener = null;
			registerListener = Core.eventRouter.registerListener((LevelLoadedEvent evn) =>
			{
				registerListener.unlisten();
				CheatManager.getLevelEditor().cheatDeleteLevelTempFile();
			});
		}
		
		public override void setupComponents()
		{
			// Y cursor for stacking panels: it starts at 4.45 and drops by each stacked panel's
			// height.
			myCurrentComponentY = 4.45f;
			clearProperties();
			// Reset so that an entity without a SerializerComponent shows an empty type in the
			// title and does not keep the previous entity's type.
			myCurrentObjectType = Str.Empty;
			
			if(CheatManager.getLevelEditor().getSelectedEntity() != null) {
				SerializerComponent serializerComponent = CheatManager.getLevelEditor().getSelectedEntity().getComponent<SerializerComponent>(SerializerComponent.index);
				if(serializerComponent != null){
					myCurrentObjectType = serializerComponent.mySerializer.getObjectType();
				}

				setupMeshAnimatorComponent();
				setupTransformDataComponent();
				setupObjectSelectorPanel();
			} else if(CheatManager.getLevelEditor().getSelectedEntitiesCount() > 1) {
				setTextAsIs("TitleText", "Selected: " + CheatManager.getLevelEditor().getSelectedEntitiesCount());

				myMultipleSelectedObjectsGlobalPanel.initialize();
				// Z is -0.1 plus 0.01 per panel already listed. For example, with two panels
				// listed the next gets -0.08.
				myMultipleSelectedObjectsGlobalPanel.transform.localPosition = new Vector3(0, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myMultipleSelectedObjectsGlobalPanel);
				myMultipleSelectedObjectsGlobalPanel.setActive(true);
				// The cursor drops by the mesh animator panel's height, not the multi-selection
				// panel's.
				myCurrentComponentY -= myMeshAnimatorPanel.getPanelHeight();
			}
		}

		protected void setupMeshAnimatorComponent()
		{
			// The title is set whether or not the entity has a mesh animator component.
			setTextAsIs("TitleText", myCurrentObjectType.String);

			MeshAnimatorComponent meshAnimatorComponent = CheatManager.getLevelEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if(meshAnimatorComponent != null) {
				myMeshAnimatorPanel.initialize(meshAnimatorComponent);
				myMeshAnimatorPanel.transform.localPosition = new Vector3(0, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myMeshAnimatorPanel);
				myMeshAnimatorPanel.setActive(true);
				myCurrentComponentY -= myMeshAnimatorPanel.getPanelHeight();
			}
		}
		private void setupTransformDataComponent()
		{
			TransformDataComponent transformDataComponent = CheatManager.getLevelEditor().getSelectedEntity().getComponent<TransformDataComponent>(TransformDataComponent.index);
			if(transformDataComponent != null) {
				myTransformGlobalPropertiesPanel.initialize(myCurrentObjectType, transformDataComponent);
				// The transform panel sits at a fixed Y of 1.45 rather than the running cursor,
				// and the cursor is not lowered for it.
				myTransformGlobalPropertiesPanel.transform.localPosition = new Vector3(0, 1.45f, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myTransformGlobalPropertiesPanel);
				myTransformGlobalPropertiesPanel.setActive(true);
			} else {
				myPropertyList.Remove(myTransformGlobalPropertiesPanel);
				myTransformGlobalPropertiesPanel.setActive(false);
			}
		}

		private void setupObjectSelectorPanel()
		{
			// Entities of the spot type get no object-selector panel. For other types the panel is
			// placed at a fixed Y of 0.
			if(myCurrentObjectType != SystemStrings.str_spot) {
				myObjectSelectorPanel.initialize(myCurrentObjectType);
				myObjectSelectorPanel.transform.localPosition = new Vector3(0, 0, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myObjectSelectorPanel);
				myObjectSelectorPanel.setActive(true);
			} else {
				myPropertyList.Remove(myObjectSelectorPanel);
				myObjectSelectorPanel.setActive(false);
			}
		}
	}
}
