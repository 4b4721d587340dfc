/*
 * Moves all selected mesh-animated objects to one category at once. initialize fills the category
 * list and shows the category the selection shares, or blank text if the categories differ. It
 * then attaches a handler that writes the picked category to the MeshAnimator registry under each
 * selected entity's animator name. apply saves the registry. resetToDefaults first clears the
 * selection's category entries and then saves.
 */
using System.Collections.Generic;

using ni.ee;
using ni.ee.components;
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class MultipleSelectedObjectsGlobalPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorMeshAnimatorGlobalPropertiesPath = Str.create(@"Data/Windows/EditorMultipleSelectedObjectsGlobalPanel");
		

		private NIDropDownList myMoveToCategoryDropDownList;


		public MultipleSelectedObjectsGlobalPanel()
		{
		}


		override protected void onCreated()
		{
			myComponentPanelName = "MultipleSelectedPanel";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorMeshAnimatorGlobalPropertiesPath);

			addChild(myPanel);

			base.onCreated();

			myMoveToCategoryDropDownList = getChildByName<NIDropDownList>("MoveToCategoryDropDownList");
		}


		public void initialize()
		{
			if (checkIsFolded())
			{
				return;
			}

			myMoveToCategoryDropDownList.initialize(MeshAnimator.getCategories());

			// Element 0 is read before the loop and every entity is read through its
			// MeshAnimatorComponent, so the selection must be non-empty and fully mesh animated.
			List<VersionedEntity> selectedEntities = CheatManager.getLevelEditor().getSelectedEntities();
			bool sameMovedCategory = true;
			string movedCategory = MeshAnimator.getCategory(selectedEntities[0].getComponent(MeshAnimatorComponent.index).merge<MeshAnimatorComponent>().meshAnimator.getName());
			// Stops at the first category that differs from the first entity's. For example,
			// categories A, A, B leave the dropdown text blank.
			for (int index = 0; index < selectedEntities.Count; ++index)
			{
				if (movedCategory != MeshAnimator.getCategory(selectedEntities[index].getComponent(MeshAnimatorComponent.index).merge<MeshAnimatorComponent>().meshAnimator.getName()))
				{
					sameMovedCategory = false;
					break;
				}
			}
			if (sameMovedCategory)
			{
				myMoveToCategoryDropDownList.setSelectedItem(Str.create(movedCategory));
			}
			else
			{
				myMoveToCategoryDropDownList.setDropdownText(string.Empty);
			}

			myMoveToCategoryDropDownList.setOnSelectItemDelegate(() =>
				{
					// Uses the list captured in initialize, not the editor's selection at the
					// moment of the pick.
					for (int index = 0; index < selectedEntities.Count; ++index)
					{
						MeshAnimator.setObjectCategoryToRegistry(selectedEntities[index].getComponent(MeshAnimatorComponent.index).merge<MeshAnimatorComponent>().meshAnimator.getName().String, myMoveToCategoryDropDownList.getSelectedItem().String);
					}
				});
		}


		public override void apply()
		{
			MeshAnimator.saveRegistry();
		}


		public void resetToDefaults()
		{
			// Reads the editor's selection afresh rather than reusing the list captured in
			// initialize.
			List<VersionedEntity> selectedEntities = CheatManager.getLevelEditor().getSelectedEntities();
			for (int index = 0; index < selectedEntities.Count; ++index)
			{
				MeshAnimator.removeObjectCategoryFromRegistry(selectedEntities[index].getComponent(MeshAnimatorComponent.index).merge<MeshAnimatorComponent>().meshAnimator.getName().String);
			}
			MeshAnimator.saveRegistry();
		}
	} // класс MultipleSelectedObjectsGlobalPanel
} // namespace ni.leveleditor
