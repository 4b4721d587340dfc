/*
 * Edits the NameComponent of the selected entity through two text fields, one for the name and one
 * for the locale name. The field handlers write to whichever entity is selected when the text
 * changes. initialize only fills the fields from the entity it is given.
 */
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class NameComponentPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorNameComponentPanelPath = Str.create(@"Data/Windows/EditorNameComponentPanel");


		private InputFieldObject myNameInputField;
		private InputFieldObject myNameLocaleInputField;


		public NameComponentPanel()
		{
		}


		override protected void onCreated()
		{
			myComponentPanelName = "NameComponent";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorNameComponentPanelPath);

			addChild(myPanel);

			base.onCreated();

			myNameInputField = getChildByName<InputFieldObject>("NameInputField");
			myNameInputField.setOnValueChangedDelegate(() =>
				{
					VersionedEntity entity = CheatManager.getLevelEditor().getSelectedEntity();
					if (entity != null)
					{
						NameComponent nameComponent = (NameComponent)entity.getComponent(NameComponent.index);
						if (nameComponent != null)
						{
							// Surrounding whitespace is trimmed before the name is stored.
							nameComponent.setName(entity, Str.create(myNameInputField.getText().Trim()));
						}
					}

					// This runs even when no entity is selected or the entity has no
					// NameComponent.
					CheatManager.getLevelEditor().levelEditorMainWindow.updateDescriptorIndicators();
				});

			myNameLocaleInputField = getChildByName<InputFieldObject>("NameLocaleInputField");
			myNameLocaleInputField.setOnValueChangedDelegate(() =>
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					if (entity != null)
					{
						NameComponent nameComponent = (NameComponent)entity.getComponent(NameComponent.index);
						if (nameComponent != null)
						{
							// Also trimmed, but set through the property, with no entity argument,
							// unlike setName.
							nameComponent.NameLocale = Str.create(myNameLocaleInputField.getText().Trim());
						}
					}
				});
		}


		/// <summary>
		/// Returns false only when the entity has no NameComponent. A folded panel reports true
		/// without touching the fields.
		/// </summary>
		public bool initialize(Entity entity)
		{
			if (checkIsFolded())
			{
				return true;
			}

			NameComponent nameComponent = entity.getComponent(NameComponent.index) as NameComponent;
			if (nameComponent != null)
			{
				myNameInputField.setText(nameComponent.Name.String);
				myNameLocaleInputField.setText(nameComponent.NameLocale.String);
				return true;
			}

			return false;
		}
	} // класс NameComponentPanel
} // namespace ni.leveleditor
