/*
 * Edits the free-text tags of the selected entity's TagsComponent. The field handler stores the
 * text as typed, without trimming, on whatever entity is selected when it changes. initialize
 * fills the field and reports whether the entity has tags.
 */
using ni.@async;
using ni.ee.components;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class TagsPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorTagsPanelPath = Str.create(@"Data/Windows/EditorTagsPanel");

		private InputFieldObject myTagsInputField;


		public TagsPanel()
		{
		}


		override protected void onCreated()
		{
			myComponentPanelName = "TagsComponent";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorTagsPanelPath);
			
			addChild(myPanel);

			base.onCreated();
				
			myTagsInputField = getChildByName<InputFieldObject>("TagsInputField");
			myTagsInputField.setOnValueChangedDelegate(() =>
				{
					ni.ee.Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					if (entity != null && entity.hasComponent(TagsComponent.index))
					{
						entity.getComponent(TagsComponent.index).merge<TagsComponent>().myTags = myTagsInputField.getText();
					}
				});
		}


		public bool initialize(ni.ee.Entity entity)
		{
			if (checkIsFolded())
			{
				return true;
			}

			// Presence is checked on the editor's selected entity, while the text is read from the
			// entity argument, so the two are expected to be the same.
			TagsComponent tagsComponent = CheatManager.getLevelEditor().getSelectedEntity().getComponent(TagsComponent.index) as TagsComponent;
			if (tagsComponent != null)
			{
				myTagsInputField.setText(entity.getComponent(TagsComponent.index).merge<TagsComponent>().myTags);
				return true;
			}
			return false;
		}
	} // класс TagsPanel
} // namespace ni.leveleditor
