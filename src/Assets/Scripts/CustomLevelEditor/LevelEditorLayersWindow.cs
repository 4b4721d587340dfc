/*
 * Shows per-layer freeze, hide and current-layer checkboxes, plus freeze-all, hide-all and an
 * auto-select-layer toggle. On creation it reads per-level settings from LevelEditorConfig under
 * keys built from the level number, applies them to the level editor, then sets the checkboxes
 * from the editor's state. Checkbox handlers push changes back to the editor and the config.
 * freezeLayer and hideLayer write without autosave, so their callers save once afterwards.
 * setupComponents refreshes which current-layer checkbox is ticked.
 */
using UnityEngine;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.utils.str;
using ni.utils.math;

namespace ni.leveleditor
{
	public class LevelEditorLayersWindow : LevelEditorAdditionalWindow
	{
		private NIButton myCloseButton;
		private NICheckbox myAutoSelectLayerCheckbox;
		/// <summary>
		/// These arrays are indexed by layer number, from 0 to LayersNumber - 1.
		/// </summary>
		private NICheckbox[] myFreezeLayerChecks = new NICheckbox[SystemConstants.LayersNumber];
		private NICheckbox[] myHideLayerChecks = new NICheckbox[SystemConstants.LayersNumber];
		private NICheckbox[] myCurrentLayerCheckboxes = new NICheckbox[SystemConstants.LayersNumber];

		public LevelEditorLayersWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			
			myCloseButton = this.getChildByName<NIButton>("CloseButton");
			if(myCloseButton != null) myCloseButton.addListener((NIButtonBase btn) => {
				// Pressing the close button destroys the window only when its button action is
				// "CLOSE_WINDOW".
				if(btn.BUTTON_ACTION == "CLOSE_WINDOW") this.destroy();
			});

			myAutoSelectLayerCheckbox = this.getChildByName<NICheckbox>("AutoSelectLayerCheckbox");
			if(myAutoSelectLayerCheckbox != null) {
				myAutoSelectLayerCheckbox.setChecked(LevelEditorConfig.getBool("AutoSelectLayer", true));
				myAutoSelectLayerCheckbox.addListener((NIButtonBase btn) => {
					LevelEditorConfig.setBool("AutoSelectLayer", myAutoSelectLayerCheckbox.isChecked());
				});
			}

			// Stays empty when there is no level object. In that case no per-layer state is read
			// or written, but the chosen-layer handler below still writes the key
			// "Level_ChosenLayer".
			string levelNum = string.Empty;
			LevelObject lvlObj = LevelObject.getLevelObject();
			if(lvlObj != null){
				levelNum = lvlObj.getLevelNum().ToString();
			}
			if(StringUtils.isValidString(levelNum)) {
				// For level 3 the key is "Level3_ChosenLayer", defaulting to layer 0.
				CheatManager.getLevelEditor().setCurrentLayer(LevelEditorConfig.getInt("Level" + levelNum + "_ChosenLayer", 0), false);
			}

			for (int i = 0; i < SystemConstants.LayersNumber; i++)
			{
				if(StringUtils.isValidString(levelNum)) {
					// Defaults: a layer is frozen unless "Level3_FreezeLayer2"-style keys say
					// false, and visible unless its hide key says true.
					bool isLayerFreezed = LevelEditorConfig.getBool("Level" + levelNum + "_FreezeLayer" + i, true);
					CheatManager.getLevelEditor().setLayerFreezing(i, isLayerFreezed);

					bool isLayerHidden = LevelEditorConfig.getBool("Level" + levelNum + "_HideLayer" + i, false);
					CheatManager.getLevelEditor().setLayerVisibility(i, !isLayerHidden);
				}

				// Freeze and hide checkboxes are used without a null check, unlike the
				// current-layer ones, so every layer needs both children.
				myFreezeLayerChecks[i] = getChildByName<NICheckbox>("layer" + i + "FreezeCheck");
				myHideLayerChecks[i] = getChildByName<NICheckbox>("layer" + i + "HideCheck");
				// A per-iteration copy, so each lambda captures its own layer; capturing i would
				// give every handler the value at loop end.
				int layer = i;

				// The checkboxes are read from the editor after the stored settings have been
				// applied, so they show the loaded state.
				myFreezeLayerChecks[i].setChecked(CheatManager.getLevelEditor().getLayerFreezing(i));
				myFreezeLayerChecks[i].addListener((NIButtonBase btn) => { 
					bool state = myFreezeLayerChecks[layer].isChecked();
					freezeLayer(layer, state, levelNum);
					LevelEditorConfig.save();
				});

				myHideLayerChecks[i].setChecked(!CheatManager.getLevelEditor().getLayerVisibility(i));
				myHideLayerChecks[i].addListener((NIButtonBase btn) => { 
					bool state = myHideLayerChecks[layer].isChecked();
					hideLayer(layer, state, levelNum);
					LevelEditorConfig.save();
				});

				myCurrentLayerCheckboxes[i] = getChildByName<NICheckbox>("currentLayerCheckbox" + i);
				if(myCurrentLayerCheckboxes[i] != null) {
					int index = i;
					myCurrentLayerCheckboxes[i].addListener(delegate (NIButtonBase btn) 
					{
						CheatManager.getLevelEditor().setCurrentLayer(index, true);
						// setInt autosaves, so the chosen layer is written to disk right away.
						LevelEditorConfig.setInt("Level" + levelNum + "_ChosenLayer", index);
					});
				}
			}

			NICheckbox freezeAllCheck = getChildByName<NICheckbox>("FreezeAllCheck");
			freezeAllCheck.addListener((NIButtonBase btn) => { 
				for (int i = 0; i < myFreezeLayerChecks.Length; i++)
				{
					// Every layer gets the all-checkbox's state, and freezeLayer also ticks or
					// unticks each layer's own checkbox to match.
					bool state = ((NICheckbox)btn).isChecked();
					freezeLayer(i, state, levelNum);
				}
				// One save after the loop, because freezeLayer writes with autosave off.
				LevelEditorConfig.save();
			});

			NICheckbox hideAllCheck = getChildByName<NICheckbox>("HideAllCheck");
			hideAllCheck.addListener((NIButtonBase btn) => { 
				for (int i = 0; i < myHideLayerChecks.Length; i++)
				{
					bool state = ((NICheckbox)btn).isChecked();
					hideLayer(i, state, levelNum);
				}
				LevelEditorConfig.save();
			});
		}

		public override void setupComponents()
		{
			for (int i = 0; i < SystemConstants.LayersNumber; i++)
			{
				if(myCurrentLayerCheckboxes[i] != null) {
					// Ticks only the checkbox whose index matches the editor's current layer and
					// unticks the rest.
					myCurrentLayerCheckboxes[i].setChecked(i == CheatManager.getLevelEditor().getCurrentLayer());
				}
			}
		}

		private void hideLayer(int layer, bool isLayerHidden, string levelNum)
		{
			// The checkbox is set here too, so calls from hide-all leave each layer's checkbox
			// consistent with its state.
			myHideLayerChecks[layer].setChecked(isLayerHidden);
			CheatManager.getLevelEditor().setLayerVisibility(layer, !isLayerHidden);
			// Hiding a layer unselects its entities; unhiding leaves the selection alone.
			if(isLayerHidden) CheatManager.getLevelEditor().unSelectEntities(layer, true);

			if(StringUtils.isValidString(levelNum)) {
				LevelEditorConfig.setBool("Level" + levelNum + "_HideLayer" + layer, isLayerHidden, false);
			}
		}
		private void freezeLayer(int layer, bool isLayerFrozen, string levelNum)
		{
			myFreezeLayerChecks[layer].setChecked(isLayerFrozen);
			CheatManager.getLevelEditor().setLayerFreezing(layer, isLayerFrozen);
			// Freezing likewise unselects the layer's entities; without a level number nothing is
			// stored.
			if(isLayerFrozen) CheatManager.getLevelEditor().unSelectEntities(layer, true);

			if(StringUtils.isValidString(levelNum)) {
				LevelEditorConfig.setBool("Level" + levelNum + "_FreezeLayer" + layer, isLayerFrozen, false);
			}
		}
	}
}
