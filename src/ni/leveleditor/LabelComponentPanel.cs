/*
 * Edits the X and Y selector scale of the selected entity's LabelComponent. onCreated loads the
 * layout and wires two spin controls that write scale values to the currently selected entity.
 * initialize copies the component's current scale into the spin controls and reports whether the
 * entity has the component.
 */
namespace ni.leveleditor
{
	using ni.game.based.ui;
	using ni.ee;
	using ni.ee.components;
	using ni.utils.str;
	using ni.ui;

	public class LabelComponentPanel : EditorPropertiesPanel
	{
		static readonly Str strEditorLabelComponentPanelPath = Str.create("Data/windows/EditorLabelComponentPanel");

		NISpinControl mySelectorScaleXSpinControl;
		NISpinControl mySelectorScaleYSpinControl;

		//---------------------------------------------------------------------------------------------------
		public LabelComponentPanel() {}

		//---------------------------------------------------------------------------------------------------
		protected override void onCreated()
		{
			myComponentPanelName = "LabelComponent";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorLabelComponentPanelPath);
			addChild(myPanel);
			base.onCreated();

			mySelectorScaleXSpinControl = getChildByName<NISpinControl>("ScaleXSpin");
			// The selected entity is looked up on every change, not captured at creation, so edits
			// always go to the current selection.
			mySelectorScaleXSpinControl.setOnValueChangeDelegate((float value) =>
			{
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				LabelComponent lableComp = entity.getComponent<LabelComponent>(LabelComponent.index);
				if (lableComp != null)
					lableComp.setSelectorScaleX(value);
			});

			mySelectorScaleYSpinControl = getChildByName<NISpinControl>("ScaleYSpin");
			mySelectorScaleYSpinControl.setOnValueChangeDelegate((float value) =>
			{
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				LabelComponent lableComp = entity.getComponent<LabelComponent>(LabelComponent.index);
				if (lableComp != null)
					lableComp.setSelectorScaleY(value);
			});
		}

		//---------------------------------------------------------------------------------------------------
		public bool initialize(Entity entity)
		{
			// A folded panel is left unchanged but still reports true, so the caller does not
			// treat the entity as lacking the component.
			if (checkIsFolded()) return true;

			LabelComponent labelComp = entity.getComponent<LabelComponent>(LabelComponent.index);
			if (labelComp != null)
			{
				mySelectorScaleXSpinControl.setValue(labelComp.getSelectorScaleX(), false);
				mySelectorScaleYSpinControl.setValue(labelComp.getSelectorScaleY(), false);
			
				// After the controls are synced, the component's scale-changed callback, if one is
				// set, is called so that anything listening to the scale is updated.
				if (labelComp.onSelectorScaleChangedDelegate != null)
					labelComp.onSelectorScaleChangedDelegate();

				return true;
			}
			else
				return false;
		}
	}
}
