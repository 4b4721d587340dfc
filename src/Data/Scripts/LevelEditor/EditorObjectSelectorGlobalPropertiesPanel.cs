/*
 * Edits the selector scale that the ObjectSelector registry stores for one object type, and
 * mirrors it on the selected entity's LabelComponent. initialize pushes the registry scale onto
 * that label, then attaches spinner handlers. The handlers write into the registry item and the
 * label, both captured at that call. resetData returns the label to scale 1 and the item to its
 * defaults. apply and resetToDefaults save the registry.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based.ui;
using ni.game.logic;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class ObjectSelectorGlobalPropertiesPanel : EditorPropertiesPanel
	{
		private static readonly Str str_EditorObjectSelectorGlobalPropertiesPath = Str.create(@"Data/Windows/EditorObjectSelectorGlobalProperties");
		
		
		private NISpinControl myScaleXControl;
		private NISpinControl myScaleYControl;

		/// <summary>
		/// Object type from the last initialize call; resetData uses it to find the registry item.
		/// </summary>
		private Str myCurrentObjectType;


		public ObjectSelectorGlobalPropertiesPanel()
		{
		}


		override protected void onCreated()
		{
			myComponentPanelName = "ObjectSelectorPanelGlobals";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(str_EditorObjectSelectorGlobalPropertiesPath);

			addChild(myPanel);

			base.onCreated();

			myScaleXControl = getChildByName<NISpinControl>("ScaleXSpin");
			myScaleYControl = getChildByName<NISpinControl>("ScaleYSpin");
		}


		public void initialize(Str objectType)
		{
			if (checkIsFolded())
			{
				return;
			}

			LabelComponent selectedEntityLabelComponent = getSelectedEntityLabelComponent();
			
			myCurrentObjectType = objectType;
			ObjectSelectorRegistryItem regItem = ObjectSelector.getObjectSelectorRegistryItem(myCurrentObjectType);


			// With no selected entity, or no LabelComponent on it, only the registry item and
			// spinners are used.
			if (selectedEntityLabelComponent != null)
			{
				selectedEntityLabelComponent.setSelectorScaleX(regItem.ScaleX);
				selectedEntityLabelComponent.setSelectorScaleY(regItem.ScaleY);
			}


			myScaleXControl.setValue(regItem.ScaleX);
			myScaleXControl.setOnValueChangeDelegate((float value) =>
				{
					// The registry item is changed in place. The label captured in initialize
					// follows it even if the selection has changed since.
					regItem.ScaleX = value;
					if (selectedEntityLabelComponent != null)
					{
						selectedEntityLabelComponent.setSelectorScaleX(value);
					}
				});

			myScaleYControl.setValue(regItem.ScaleY);
			myScaleYControl.setOnValueChangeDelegate((float value) =>
				{
					regItem.ScaleY = value;
					if (selectedEntityLabelComponent != null)
					{
						selectedEntityLabelComponent.setSelectorScaleY(value);
					}
				});
		}


		private LabelComponent getSelectedEntityLabelComponent()
		{
			Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
			if (entity != null)
			{
				return entity.getComponent(LabelComponent.index) as LabelComponent;
			}
			else
			{			
				return null;
			}
		}


		public override void apply()
		{
			ObjectSelector.saveRegistry();
		}


		public void resetData()
		{
			// The label comes from the current selection, not the one captured in initialize.
			LabelComponent selectedEntityLabelComponent = getSelectedEntityLabelComponent();
			if (selectedEntityLabelComponent != null)
			{
				selectedEntityLabelComponent.setSelectorScaleX(1);
				selectedEntityLabelComponent.setSelectorScaleY(1);
			}

			ObjectSelectorRegistryItem regItem =  ObjectSelector.getObjectSelectorRegistryItem(myCurrentObjectType);
			regItem.setDefault();
		}


		public void resetToDefaults()
		{
			resetData();

			ObjectSelector.saveRegistry();
		}
	} // класс ObjectSelectorGlobalPropertiesPanel
} // namespace ni.leveleditor
