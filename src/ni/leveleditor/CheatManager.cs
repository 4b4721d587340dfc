/*
 * Registers debug and editor shortcut actions and holds the static level editor and mesh animator
 * editor. The shortcuts exist only after init has run, and each is paired with a predicate on
 * Core.EDITOR_MODE: most gameplay cheats run only outside editor mode, while the building upgrade
 * and zoom reset run only inside it. editLevel enters editor mode in steps: it clears a temporary
 * folder, creates the LevelEditor, reloads configs, loads the level asynchronously, and on the
 * first LevelLoadedEvent puts the editor into cheat mode and takes a snapshot. While editor mode
 * is on, every key press is passed to whichever editors exist.
 */
using System;
using System.IO;
using ni.camera;
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.exceptions;
using ni.game.based;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.leveleditor.meshanimator;
using ni.ui;
using ni.ui.std;
using ni.tween;
using ni.tween.ease;
using ni.utils;
using ni.utils.calc;
using ni.utils.str;
using ni.algo.collection;
using UnityEngine;

namespace ni.leveleditor
{
	public static class CheatManager
	{
		/// <summary>
		/// Resource path of the window opened by the cheat window shortcut.
		/// </summary>
		private static readonly Str strDataWindows_CheatPropertiesWindow = Str.create("Data/Windows/CheatPropertiesWindow");
		/// <summary>
		/// Shortcut names, each passed to registerShortcutAction in init so the shortcut manager
		/// can find its action by that name.
		/// </summary>
		private static readonly Str strShortcutEditorupgradeBuildings = Str.create("editor.upgradeBuildings");
		private static readonly Str strShortcutGameplayPause = Str.create("gameplay.pause");
		private static readonly Str strShortcutGameplayTimeSlow = Str.create("gameplay.time.slow");
		private static readonly Str strShortcutGameplayTimeFast = Str.create("gameplay.time.fast");
		private static readonly Str strShortcutCheatAddResources = Str.create("cheat.addResources");
		private static readonly Str strShortcutCheatToggleUI = Str.create("cheat.toggleUI");
		private static readonly Str strShortcutCheatToggleBorder = Str.create("cheat.toggleBorder");
		private static readonly Str strShortcutCheatUnlockAllSpots = Str.create("cheat.unlockAllSpots");
		private static readonly Str strShortcutCheatLevelCompleted = Str.create("cheat.levelCompleted");
		private static readonly Str strShortcutCheatOpenCheatWindow = Str.create("cheat.openCheatWindow");
		private static readonly Str strShortcutCheatBoosterWoodAmulet = Str.create("cheat.booster.wood.amulet");
		private static readonly Str strShortcutCheatBoosterStoneAmulet = Str.create("cheat.booster.stone.amulet");
		private static readonly Str strShortcutCheatBoosterRunspeedAmulet = Str.create("cheat.booster.runspeed.amulet");
		private static readonly Str strShortcutCheatBoosterJobspeedAmulet = Str.create("cheat.booster.jobspeed.amulet");
		private static readonly Str strShortcutCheatBoosterLevelupAmulet = Str.create("cheat.booster.levelup.amulet");
		private static readonly Str strShortcutCheatBoosterGatherAmulet = Str.create("cheat.booster.gather.amulet");
		private static readonly Str strShortcutCheatBoosterProduceAmulet = Str.create("cheat.booster.produce.amulet");
		private static readonly Str strShortcutCheatBoosterProductionspeedAmulet = Str.create("cheat.booster.productionspeed.amulet");
		private static readonly Str strShortcutCheatBoosterWorkerRunspeedAmulet = Str.create("cheat.booster.worker.runspeed.amulet");
		private static readonly Str strShortcutCheatBoosterWorkerJobspeedAmulet = Str.create("cheat.booster.worker.jobspeed.amulet");
		private static readonly Str strShortcutCheatBoosterWorkerAddAmulet = Str.create("cheat.booster.worker.add.amulet");
		private static readonly Str strShortcutCheatOpenResourcesBalanceWindow = Str.create("cheat.openResourcesBalanceWindow");
		private static readonly Str strShortcutCheatChangeCameraSaturation = Str.create("cheat.changeCameraSaturation");
		private static readonly Str strShortcutCheatReturnZoom = Str.create("cheat.returnZoom");
		private static readonly Str strShortcutGameplayTimeFaster = Str.create("gameplay.time.faster");
		private static readonly Str strShortcutGameplayTimeSlower = Str.create("gameplay.time.slower");
		
		/// <summary>
		/// Set by createLevelEditor and nulled by clearLevelEditor. The key listener and the
		/// building upgrade shortcut check it for null before using it.
		/// </summary>
		private static LevelEditor myLevelEditor;
		private static MeshAnimatorEditor myMeshAnimatorEditor;
		/// <summary>
		/// Assigned when the cheat window first opens and never reset in this class, so later
		/// presses of that shortcut do not open the window again.
		/// </summary>
		private static CheatPropertiesWindow myCheatPropertiesWindow;
		
		/// <summary>
		/// Value passed to CameraUtils.adjustBetween_21x9_And_4x3 by the zoom reset shortcut.
		/// </summary>
		private const float halfScreenHeight = 5.4f;
		/// <summary>
		/// Holds the one panel made by cheatLevelResourceBalance, so the next call can destroy it
		/// before it creates a new one.
		/// </summary>
		private static ResourcesBalancePanel myResourcesBalancePanel;
		
		/// <summary>
		/// Replaces any earlier instance. editLevel calls this before it loads the level.
		/// </summary>
		public static void createLevelEditor()
		{
			myLevelEditor = new LevelEditor();
		}
		
		public static void clearLevelEditor()
		{
			myLevelEditor = null;
		}
		
		public static void createMeshAnimatorEditor()
		{
			myMeshAnimatorEditor = new MeshAnimatorEditor(null);
		}
		
		public static void clearMeshAnimatorEditor()
		{
			myMeshAnimatorEditor = null;
		}

		/// <summary>
		/// Switches the running game to editing the given level. Loading is asynchronous, so the
		/// editor is only set up later, in the LevelLoadedEvent handler below, not before this
		/// method returns.
		/// </summary>
		public static void editLevel(int levelNum)
		{
			LevelObject levelObject = LevelObject.getLevelObject();
			// With no level loaded, it returns quietly: the number is not checked and editor mode
			// stays off.
			if (levelObject == null)
			{
				return;
			}
			// Accepts 1 to LevelsNumber + TestLevelsNumber inclusive. For example, if that sum is
			// 60, then 60 passes, while 61 or 0 throws.
			if (levelNum > SystemConstants.LevelsNumber + SystemConstants.TestLevelsNumber || levelNum < 1)
			{
				throw new IllegalArgumentException("Level num must be between 1 and " + (SystemConstants.LevelsNumber + SystemConstants.TestLevelsNumber) + " but was " + levelNum);
			}

			// try remove tempLevel if it exist
			string temp = Core.APPLICATION_SAVES_PATH + "/editor/tempLevel";
			// Recursive delete, so anything left in the temporary level folder is gone before the
			// editor starts.
			if (Directory.Exists(temp))
			{
				Directory.Delete(temp, true);
			}

			log.info("Open Level Editor for level: " + levelNum);

			createLevelEditor();

			// Configs are reloaded and the editor exists before the flag is set and the load
			// begins, because the load handler below uses myLevelEditor.
			Core.reloadAllConfigs();

			Core.EDITOR_MODE = true;

			// "D3" pads to three digits, so level 7 loads "Data/Levels/level007".
			Core.levelManager.loadLevelAsync(Str.create("Data/Levels/level" + levelNum.ToString("D3")), 0, false, false);

			// holder is declared before it is assigned so the handler can capture it and unlisten
			// itself. The handler therefore runs for only the first LevelLoadedEvent after
			// registration.
			IListenerHolder holder = null;
			holder = Core.eventRouter.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent evn)
			{
				holder.unlisten();

				// Cheat editor mode is turned on before the snapshot, so the saved snapshot is
				// taken after that call.
				myLevelEditor.cheatEditorMode();

				myLevelEditor.saveSnapshot();
				return;
			}, false);
		}

		/// <summary>
		/// Registers every shortcut action, the two editor window fabrics and the key listener that
		/// routes keys to the editors.
		/// </summary>
		public static void init()
		{
			Core.shortcutManager.registerShortcutAction(strShortcutEditorupgradeBuildings, delegate
			{
				log.info("Upgrade Buildings");
				
				// Works only when the current level is an EELevelObject. Otherwise the shortcut
				// just logs.
				EELevelObject EELevel = LevelObject.getLevelObject() as EELevelObject;
				if (EELevel != null)
				{
					bool bModifiedLevel = false;
					// Visits every entity on each of the LayersNumber layers. For each entity with
					// a descriptor, up to three features may fire their actions at once.
					for (int i = 0; i < SystemConstants.LayersNumber; ++i)
					{
						var list = EELevel.getEntities(i);
						
						for (int index = 0; index < list.Count; index++)
						{
							var v = list[index];
							
							GameObjectDescriptor descr = Core.gameObjectDescriptorManager.getGameObjectDescriptor(v);
							if (descr != null)
							{
								// Runs the changeMeshAnimator action of the workCompleted feature
								// right away, with an empty completion callback.
								var feature = descr.getFeature(SystemStrings.str_workCompleted);
								if (feature != null)
								{
									var action = feature.getActionByType(SystemStrings.str_changeMeshAnimator);
									if (action != null)
									{
										action.process(feature, v, () => {});
										bModifiedLevel = true;
									}
								}
								
								feature = descr.getFeature(SystemStrings.str_ownerspawn);
								if (feature != null)
								{
									CreateObjectAction action = feature.getActionByType(SystemStrings.str_createObject) as CreateObjectAction;
									// The casts to object make this a reference comparison, so it
									// matches only when getDot returns the same Str instance as
									// SystemStrings.str_spawn_character.
									if (action != null && (object)action.getDot() == (object)SystemStrings.str_spawn_character)
									{
										action.process(feature, v, () => {});
										bModifiedLevel = true;
									}
								}
								
								feature = descr.getFeature(SystemStrings.str_itemProduction);
								if (feature != null)
								{
									CreateObjectAction action = feature.getActionByType(SystemStrings.str_createObject) as CreateObjectAction;
									if (action != null && (object)action.getDot() == (object)SystemStrings.str_spawn_item)
									{
										action.process(feature, v, () => {});
										bModifiedLevel = true;
									}
								}
							}
						}
					}
					
					// If any action ran, saving is turned off on the current level editor, if
					// there is one.
					if (bModifiedLevel)
					{
						var levelEditor = getLevelEditor();
						if (levelEditor != null)
						{
							levelEditor.myIsSaveLevelAllowed = false;
						}
					}
				}
			}, () => Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutGameplayPause, delegate
			{
				log.info("gameplay pause: " + !ni.time.TimeManager.isPaused);
                // Flips the pause state and logs the new value.
                ni.time.TimeManager.setPause(!ni.time.TimeManager.isPaused);
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutGameplayTimeSlow, delegate
			{
				// The callback gets each tweened value as a boxed float and sets it as the
				// gameplay time multiplier. The fast shortcut below uses the same setup with 0.0
				// and 1.0 swapped and easeOut instead of easeIn.
				ITween tween = new Tween(1.5f, 1.0f, 0.0f, EaseQuadratic.easeIn, delegate(object value)
				{
					float value_float = (float)value;
					ni.time.TimeManager.setMultForGameplay(value_float);
				}, false);
				TweenEngine.addTween(tween);
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutGameplayTimeFast, delegate
			{
				ITween tween = new Tween(1.5f, 0.0f, 1.0f, EaseQuadratic.easeOut, delegate(object value)
				{
					float value_float = (float)value;
					ni.time.TimeManager.setMultForGameplay(value_float);
				}, false);
				TweenEngine.addTween(tween);
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatAddResources, delegate
			{
				cheatAddResources();
			}, () => !Core.EDITOR_MODE, false);
			Core.shortcutManager.registerShortcutAction(strShortcutCheatToggleUI, delegate
			{
				cheatToggleUI();
			}, () => !Core.EDITOR_MODE, false);
			Core.shortcutManager.registerShortcutAction(strShortcutCheatToggleBorder, delegate
			{
				Core.getBootManager().toggleShowLevelBorder();
			}, () => !Core.EDITOR_MODE, false);
			Core.shortcutManager.registerShortcutAction(strShortcutCheatUnlockAllSpots, delegate
			{
				unblockAllSpots();
			}, () => !Core.EDITOR_MODE, false);
			Core.shortcutManager.registerShortcutAction(strShortcutCheatLevelCompleted, delegate
			{
				cheatLevelCompleted();
			}, () => !Core.EDITOR_MODE, false);
			// The level number is read when the shortcut fires, and the predicate allows it only
			// while LevelManager.InLevel is true.
			Core.shortcutManager.registerShortcutAction(Str.create("cheat.editLevel"), delegate { editLevel(LevelObject.getLevelObject().getLevelNum()); }, () => !Core.EDITOR_MODE && LevelManager.InLevel, false);
			Core.shortcutManager.registerShortcutAction(strShortcutCheatOpenCheatWindow, delegate
			{
				// Opens the window only while no reference is stored.
				if (myCheatPropertiesWindow == null)
				{
					myCheatPropertiesWindow = Core.windowManager.openWindow<CheatPropertiesWindow>(strDataWindows_CheatPropertiesWindow, WindowType.System, default(Vector3));
				}
			}, () => !Core.EDITOR_MODE, false);
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterWoodAmulet, delegate
			{
				log.info("cheat.booster.wood.amulet");
				// Every booster shortcut follows this pattern: log the shortcut name, then fire a
				// BoosterEvent named as the shortcut without its "cheat." prefix, with both flags
				// true.
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.wood.amulet"), true, true));	
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterStoneAmulet, delegate
			{
				log.info("cheat.booster.stone.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.stone.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterRunspeedAmulet, delegate
			{
				log.info("cheat.booster.runspeed.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.runspeed.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterJobspeedAmulet, delegate
			{
				log.info("cheat.booster.jobspeed.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.jobspeed.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterLevelupAmulet, delegate
			{
				log.info("cheat.booster.levelup.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.levelup.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterGatherAmulet, delegate
			{
				log.info("cheat.booster.gather.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.gather.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterProduceAmulet, delegate
			{
				log.info("cheat.booster.produce.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.produce.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterProductionspeedAmulet, delegate
			{
				log.info("cheat.booster.productionspeed.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.productionspeed.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterWorkerRunspeedAmulet, delegate
			{
				log.info("cheat.booster.worker.runspeed.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.worker.runspeed.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterWorkerJobspeedAmulet, delegate
			{
				log.info("cheat.booster.worker.jobspeed.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.worker.jobspeed.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			Core.shortcutManager.registerShortcutAction(strShortcutCheatBoosterWorkerAddAmulet, delegate
			{
				log.info("cheat.booster.worker.add.amulet");
				Core.eventRouter.fireEvent<BoosterEvent>(
					new BoosterEvent(Str.create("booster.worker.add.amulet"), true, true));
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatOpenResourcesBalanceWindow, delegate
			{
				cheatLevelResourceBalance();
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutCheatChangeCameraSaturation, delegate
			{
				// GetOrCreate adds the component to the main camera if it is missing.
				VellaLioOtherHSBA hsba = Core.mainCamera.gameObject.GetOrCreate<VellaLioOtherHSBA>();
				// Saturation is stored per player in the user profile and is 0 when it has never
				// been set.
				float saturation = Core.userProfile.getPlayerFloatData(Core.userProfile.getCurrentPlayerIndex(), "HSBA.saturation", 0f);
				
				saturation += 0.1f;
				
				// Each press adds 0.1 and wraps to 0 once the sum passes 0.4, so repeated presses
				// cycle from about 0.1 up to 0.4 and then back to 0.
				if (saturation > 0.4f)
				{
					saturation = 0f;
				}
				
				// Only the second component carries the saturation; the others are fixed at 0, 0
				// and 1. updateShader then applies the new value.
				hsba._HSLAAdjust = new Vector4(0f, saturation, 0f, 1f);
				
				hsba.updateShader();
				
				// Saved at once, so the next press and later sessions start from this value.
				Core.userProfile.setPlayerFloatData(Core.userProfile.getCurrentPlayerIndex(), "HSBA.saturation", saturation);
				Core.userProfile.saveUserProfilesInfo();
			}, () => !Core.EDITOR_MODE, false);
			
			// Unlike the other camera and gameplay cheats, this one is allowed only in editor
			// mode.
			Core.shortcutManager.registerShortcutAction(strShortcutCheatReturnZoom, delegate
			{
				CameraUtils.adjustBetween_21x9_And_4x3(Core.mainCamera, halfScreenHeight);
			}, () => Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutGameplayTimeFaster, delegate
			{
				float mult = ni.time.TimeManager.getMultForGameplay();
				// Steps by 0.05 up to 1.0 and by 0.5 above it. Trace: 1.0 becomes 1.05, then 1.55,
				// then 2.05.
				if (mult <= 1.0f)
				{
					ni.time.TimeManager.setMultForGameplay(mult + 0.05f);
				}
				else
				{
					ni.time.TimeManager.setMultForGameplay(mult + 0.5f);
				}
				
			}, () => !Core.EDITOR_MODE, false);
			
			Core.shortcutManager.registerShortcutAction(strShortcutGameplayTimeSlower, delegate
			{
				float mult = ni.time.TimeManager.getMultForGameplay();
				// An exact zero stops further slowing. Above 1.0 the step is 0.5, so 1.55 becomes
				// 1.05 and then 0.55, and from there it drops by 0.05 per press.
				if (mult == 0.0f)
				{
					return;
				}
				if (mult <= 1.0f)
				{
					ni.time.TimeManager.setMultForGameplay(mult - 0.05f);
				}
				else
				{
					ni.time.TimeManager.setMultForGameplay(mult - 0.5f);
				}
				
			}, () => !Core.EDITOR_MODE, false);
			
			// Creates the mesh animator editor, turns on editor mode, then loads its window
			// asynchronously by name.
			Core.shortcutManager.registerShortcutAction(Str.create("editor.meshAnimatorEditor"), delegate { createMeshAnimatorEditor(); Core.EDITOR_MODE = true; Core.levelManager.loadWindowAsync<meshanimator.MeshAnimatorEditorWindow>(meshanimator.MeshAnimatorEditorWindow.strName, 0, false); }, () => !Core.EDITOR_MODE, false);
			// Registers the fabrics so the window manager can build both editor windows from their
			// names.
			Core.windowManager.registerWindowFabric(meshanimator.MeshAnimatorEditorWindow.strName, new meshanimator.MeshAnimatorEditorWindowFabric());
			Core.windowManager.registerWindowFabric(LevelEditorMainWindow.strName, new LevelEditorMainWindowFabric());

		    // The listener stays registered for good. It does nothing outside editor mode and
		    // forwards each key to both editors when both exist.
		    Core.eventRouter.registerListener<KeyDownEvent>(delegate(KeyDownEvent evt)
		    {
                if (Core.EDITOR_MODE)
                {
                    if (myLevelEditor != null)
                    {
                        myLevelEditor.processShortcuts((KeyDownEvent)evt);
                    }
                    if (myMeshAnimatorEditor != null)
                    {
                        myMeshAnimatorEditor.processShortcuts((KeyDownEvent)evt);
                    }
                }
		    }, false);
		}

		public static LevelEditor getLevelEditor()
		{
			return myLevelEditor;
		}

		public static MeshAnimatorEditor getMeshAnimatorEditor()
		{
			return myMeshAnimatorEditor;
		}

		/// <summary>
		/// Rebuilds the resource balance panel at the top left of the shared canvas.
		/// </summary>
		public static void cheatLevelResourceBalance()
		{
			GameObject canvas = UIHelper.getOrCreateCanvas();
			if (myResourcesBalancePanel != null)
			{
				// Any exception from destroying the old panel is swallowed, so a new panel is
				// still created.
				try
				{
					BaseObject.destroy(myResourcesBalancePanel.gameObject, 0f);
				}
				catch (Exception)
				{
				}
			}
			myResourcesBalancePanel = ResourcesBalancePanel.create();
			myResourcesBalancePanel.setAlignment(AlignmentStd.TopLeft);
			canvas.AddChild(myResourcesBalancePanel.gameObject, false);
		}

		private static void cheatAddResources()
		{
			// Adds 1000 to every logic variable filed under the resource key.
			var vars = Core.logicManager.getVariables(SystemStrings.str_resource);
			foreach (CalcVarBase variable in vars)
			{
				variable.inc(1000);
			}
		}
		
		private static void cheatToggleUI()
		{
			Core.getBootManager().toggleShowUI();
		}
		
		public static void cheatLevelCompleted()
		{
			// Fires a completion trigger named "levelCompleted" with a null second argument.
			Core.eventRouter.fireEvent(new TriggerCompletedEvent("levelCompleted", null));
		}
		
		private static void unblockAllSpots()
		{
			// Spots are read from the current level as an EELevelObject.
			EELevelObject EELevel = LevelObject.getLevelObject() as EELevelObject;
			IAutoArrayRO<ni.ee.Entity> spots = EELevel.getSpots();
			for (int i = 0; i < spots.size(); ++i)
			{
				// Clears the blockers on each spot's data, using the spot component found at
				// SpotComponent.index.
				spots[i].getComponent<SpotComponent>(SpotComponent.index).mySpot.mySpotData.removeBlockers();
			}
		}
	}
}
