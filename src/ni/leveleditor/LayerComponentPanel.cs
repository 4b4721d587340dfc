/*
 * Edits which layer the selected entity belongs to. onCreated loads the layout, limits the spin
 * control to valid layer indices and wires it to move the selected entity. initialize shows the
 * entity's current layer and reports whether it has a LayerComponent.
 */
namespace ni.leveleditor
{
	using ni.game.based;
	using ni.game.based.ui;
	using ni.ee;
	using ni.ee.components;
	using ni.utils.str;
	using ni.ui;

	public class LayerComponentPanel : EditorPropertiesPanel
	{
		static readonly Str strEditorLayerComponentPanelPath = Str.create("Data/windows/EditorLayerComponentPanel");

		NISpinControl myLayerSpinControl;

		//---------------------------------------------------------------------------------------------------
		public LayerComponentPanel() {}

		//---------------------------------------------------------------------------------------------------
		protected override void onCreated()
		{
			myComponentPanelName = "LayerComponent";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorLayerComponentPanelPath);
			addChild(myPanel);
			base.onCreated();

			myLayerSpinControl = getChildByName<NISpinControl>("LayerSpinControl");
			// Layers are zero-based: with LayersNumber of 8 the spin range tops out at 7.
			myLayerSpinControl.setMaxValue(SystemConstants.LayersNumber - 1);
			myLayerSpinControl.setOnValueChangeDelegate((float value) => 
			{
				// The float value is truncated to an int, so 3.0 becomes layer 3.
				int layer = (int)value;
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				CheatManager.getLevelEditor().setCurrentLayer(layer, true);
				EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
				levelObject.changeEntityLayer(layer, entity);
				// The moved entity takes on its new layer's freezing and visibility. The z-order
				// is then rebuilt so drawing order follows the new layer.
				CheatManager.getLevelEditor().setEntityFreezing(entity, CheatManager.getLevelEditor().getLayerFreezing(layer));
				CheatManager.getLevelEditor().setEntityVisibility(entity, CheatManager.getLevelEditor().getLayerVisibility(layer));
				levelObject.updateZOrder();
			});
		}

		//---------------------------------------------------------------------------------------------------
		public bool initialize(Entity entity)
		{
			// A folded panel skips refreshing but still reports true.
			if (checkIsFolded()) return true;

			LayerComponent layerComp = entity.getComponent<LayerComponent>(LayerComponent.index);
			if (layerComp != null)
			{
				myLayerSpinControl.setValue(layerComp.myLayer, false);
				return true;
			}
			else
				return false;
		}
	}
}
