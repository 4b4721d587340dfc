/*
 * Shows and edits the global-dot state of a single dot in the level editor. onCreated loads the
 * panel layout, caches its controls and subscribes to dot-move events. initialize must then be
 * called with the dot to show: it syncs both checkboxes and the reset controls and rebinds their
 * handlers to that dot. Toggling global status saves the dots config and refreshes the selected
 * spot. The reset button copies the global dot's position back onto the dot.
 */
namespace ni.leveleditor
{
	using UnityEngine;
	using ni.events;
	using ni.game.based.ui;
	using ni.ee.components;
	using ni.game.spots;
	using ni.game.based.text;
	using ni.utils.str;
	using ni.ui;
	using ni.game.based;

	public class GlobalDotPanel : EditorPropertiesPanel
	{
		static readonly Str strEditorGlobalDotPanelPath = Str.create("Data/windows/EditorGlobalDotPanel");

		NICheckbox myLockDotMovingCheckbox;
		NICheckbox myGlobalDotCheckbox;
		TextObjectTMP myGlobalDotLabel;
		TextObjectTMP myGlobalDotData;

		NIButton myResetPosButton;
		TextObjectTMP myResetPosText;

		//---------------------------------------------------------------------------------------------------
		public GlobalDotPanel() {}

		//---------------------------------------------------------------------------------------------------
		protected override void onCreated()
		{
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>("GlobalDotPanel");
			myPanel.loadFromFile(strEditorGlobalDotPanelPath);
			addChild(myPanel);

			myLockDotMovingCheckbox = getChildByName<NICheckbox>("LockDotMovingCheckbox");
			myGlobalDotCheckbox = getChildByName<NICheckbox>("GlobalDotCheckbox");
			myGlobalDotLabel = getChildByName<TextObjectTMP>("GlobalDotLabel");
			myGlobalDotData = getChildByName<TextObjectTMP>("GlobalDotData");

			myResetPosButton = getChildByName<NIButton>("ResetPosButton");
			myResetPosText = getChildByName<TextObjectTMP>("ResetPosText");

			// Only the label is refreshed on a move, because only it depends on the moved/unmoved
			// state. Events are ignored outside editor mode or while this panel or any parent is
			// inactive.
			listenEvents<DotMovedEvent>(
				(evt) =>
				{
					if (!Core.EDITOR_MODE || !isActiveDeeply())
						return;

					updateGlobalDotLabel(evt.dot);
				});
		}

		//---------------------------------------------------------------------------------------------------
		public void initialize(Dot dot)
		{
			// Each checkbox's listeners are cleared before a new one is added. Without this,
			// calling initialize again for another dot would leave handlers bound to the earlier
			// dot running as well.
			if (myLockDotMovingCheckbox != null)
			{
				myLockDotMovingCheckbox.setChecked(LevelEditor.isDotMovingLocked(dot));
				myLockDotMovingCheckbox.removeAllListeners();
				myLockDotMovingCheckbox.addListener(
					(NIButtonBase btn) =>
					{
						LevelEditor.setLockDotMoving(dot, myLockDotMovingCheckbox.isChecked());
					});
			}

			if (myGlobalDotCheckbox != null)
			{
				myGlobalDotCheckbox.setChecked(DotsComponent.isGlobalDot(dot));
				myGlobalDotCheckbox.removeAllListeners();
				myGlobalDotCheckbox.addListener(
					(NIButtonBase btn) =>
					{
						if (myGlobalDotCheckbox.isChecked())
							DotsComponent.addGlobalDot(dot);
						else
							DotsComponent.removeGlobalDot(dot);
						// The spot follows the dot only when the selected entity has a
						// SerializerComponent; the same check decides the colour refresh below.
						SerializerComponent serComp = CheatManager.getLevelEditor().getSelectedEntity().getComponent<SerializerComponent>(SerializerComponent.index);
						if (serComp != null)
						{
							CheatManager.getLevelEditor().moveSpotToDotPosition(CheatManager.getLevelEditor().getSelectedEntity(), dot);
						}
						myResetPosButton.setActive(myGlobalDotCheckbox.isChecked());
						myResetPosText.setActive(myGlobalDotCheckbox.isChecked());

						// The config is saved only after the dot is added or removed and the spot
						// is moved, so the saved state matches what is shown.
						DotsComponent.saveDotsConfig();

						CheatManager.getLevelEditor().levelEditorMainWindow.setupAdditionalWindow();

						if (serComp != null)
						{
							CheatManager.getLevelEditor().updateSpotForDotColor(dot);
						}
					});

				// The button reads the stored global dot with the same id. A dot that is not
				// registered as global has nothing to reset to, and then nothing changes.
				myResetPosButton.removeAllListeners();
				myResetPosButton.addListener(
					(NIButtonBase b) =>
					{
						if (CheatManager.getLevelEditor().getSelectedEntity() != null)
						{
							SerializerComponent serComp = CheatManager.getLevelEditor().getSelectedEntity().getComponent<SerializerComponent>(SerializerComponent.index);
							if (serComp != null)
							{
								Dot globalDot = DotsComponent.getGlobalDotById(dot.myId);
								if (globalDot != null)
								{
									// Position is copied before the spot is moved, because
									// moveSpotToDotPosition reads the dot's position.
									dot.myPosition = globalDot.myPosition;
									CheatManager.getLevelEditor().moveSpotToDotPosition(CheatManager.getLevelEditor().getSelectedEntity(), dot);
									CheatManager.getLevelEditor().updateSpotForDotColor(dot);
								}
							}
						}
					});
			}

			updateGlobalDotLabel(dot);
			// Dot data is shown only for global dots; otherwise the field is cleared, so a
			// previous dot's data is not left on screen.
			myGlobalDotData.setTextAsIs(DotsComponent.isGlobalDot(dot) ? dot.myData.String : string.Empty);

			myResetPosButton.setActive(DotsComponent.isGlobalDot(dot));
			myResetPosText.setActive(DotsComponent.isGlobalDot(dot));
		}

		//---------------------------------------------------------------------------------------------------
		private void updateGlobalDotLabel(Dot dot)
		{
			if (DotsComponent.isGlobalMovedDot(dot))
			{
				myGlobalDotLabel.setTextAsIs("Global dot (moved)");
			}
			else
			{
				myGlobalDotLabel.setTextAsIs("Global dot");
			}
		}

	}
}
