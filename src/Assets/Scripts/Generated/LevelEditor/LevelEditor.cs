/*
 * Runs an in-game level editor over the loaded level: the constructor registers keyboard shortcuts
 * and event listeners, and the instance then keeps a selection list of entities, per-layer
 * visibility and freezing flags, a static clipboard and static undo/redo snapshot stacks. Most
 * edits (move, clone, layer change, delete, paste, fill) change entity components through the
 * EELevelObject returned by LevelObject.getLevelObject(), then call updateZOrder and saveSnapshot,
 * which writes the whole level as JSON to a numbered folder. Undo and redo reload one of those
 * files asynchronously and re-enter editor mode through cheatEditorMode once LevelLoadedEvent
 * fires. Selection changes go through selectEntity and unSelectEntity, followed by one call to
 * onSelectEntities or onUnSelectEntities, which refreshes the main window's additional panel. Dots
 * on an entity are shown as child Spot objects kept in mySpotsForDots and matched to their dot by
 * using the dot id as the spot's name.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.algo.types;
using ni.animation.mesh;
using ni.async;
using ni.camera;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.io.@file;
using ni.manuscript;
using ni.serialization;
using ni.time;
using ni.ui;
using ni.ui.dragdrop;
using ni.ui.shortcuts;
using ni.utils;
using ni.utils.debug;
using ni.utils.str;
using System;
using System.IO;
using Int = System.Int32;
using Bool = System.Boolean;
using Single = System.Single;
using Float = System.Single;
using Object = UnityEngine.Object;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ni.leveleditor
{
	/// <summary>
	/// Editor instance tied to one editing session. As a Destroyable it owns the HookHandlers added
	/// in the constructor, which unlisten its event listeners. It is also the IDotEditor passed to
	/// addSpotForDot, so dragging a dot spot highlights the nearest level spot through
	/// showNearestSpot.
	/// </summary>
	public class LevelEditor : Destroyable, IDotEditor
	{    
		/// <summary>
		/// Registers every shortcut and listener once, when the editor is created. The base
		/// Destroyable is given null.
		/// </summary>
		public LevelEditor() : base(null)
		{
			// Shared availability check for the single-entity shortcuts. It is false while text is
			// being typed, outside editor mode, or when
			// CheatManager.getLevelEditor().getSelectedEntity() returns null. In this class that
			// method returns null unless exactly one entity is selected.
			BoolDelegate isAvailableForEditElement = delegate()
			{
				if (Core.TEXT_INPUT_MODE)
				{
					return false;
				}
				if (!Core.EDITOR_MODE)
				{
					return false;
				}
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				if (entity == null)
				{
					return false;
				}
				return true;
			};
			// Clone shortcuts: each arrow key copies every selected entity, offset 0.1 units in
			// the arrow's direction. The selection then moves to the copies and a snapshot is
			// saved. The clone, shifted-move and plain-move shortcuts on the same arrow key differ
			// only in their three boolean flags.
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.LeftArrow, Str.create("editor.clone.left"),
				false, true, false,
				delegate
				{
					cloneSelectedEntities(new Vector2(-0.1f, 0.0f));
				},
				isAvailableForEditElement));
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.RightArrow, Str.create("editor.clone.right"),
				false, true, false,
				delegate
				{
					cloneSelectedEntities(new Vector2(0.1f, 0.0f));
				},
				isAvailableForEditElement));
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.UpArrow, Str.create("editor.clone.up"),
				false, true, false,
				delegate
				{
					cloneSelectedEntities(new Vector2(0.0f, 0.1f));
				},
				isAvailableForEditElement));
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.DownArrow, Str.create("editor.clone.down"),
				false, true, false,
				delegate
				{
					cloneSelectedEntities(new Vector2(0.0f, -0.1f));
				},
				isAvailableForEditElement));

			
			// Shifted move: moveObjectView multiplies the step by 10, so -0.01 becomes -0.1 in x.
			// The properties window is then refreshed so its transform fields show the new
			// position.
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.LeftArrow, Str.create("editor.move.shift.left"),
				false, false, true,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,true,-0.01f, 0.0f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));


			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.RightArrow, Str.create("editor.move.shift.right"),
				false, false, true,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,true,0.01f, 0.0f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.UpArrow, Str.create("editor.move.shift.up"),
				false, false, true,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,true,0.0f, 0.01f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.DownArrow, Str.create("editor.move.shift.down"),
				false, false, true,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,true,0.0f, -0.01f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));
			
			// Plain move of 0.01 units per press. Each press also writes an undo snapshot.
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.LeftArrow, Str.create("editor.move.left"),
				false, false, false,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,false,-0.01f, 0.0f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));

			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.RightArrow, Str.create("editor.move.right"),
				false, false, false,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,false,0.01f, 0.0f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.UpArrow, Str.create("editor.move.up"),
				false, false, false,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,false,0.0f, 0.01f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));
			Core.shortcutManager.addShortcut(new Shortcut(KeyCode.DownArrow, Str.create("editor.move.down"),
				false, false, false,
				delegate()
				{
					Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
					moveObjectView(entity,false,0.0f, -0.01f);
					levelEditorMainWindow.updateTransformProperty();
				}, isAvailableForEditElement, true));
			
			
			// Moves the single selected entity one layer down. Nothing happens on layer 0. After
			// the move, the entity takes on the target layer's freezing and visibility, so it
			// matches its neighbours. For example, an entity moved from layer 3 to a frozen layer
			// 2 loses its collider.
			Core.shortcutManager.registerShortcutAction(Str.create("editor.move.layerdown"), delegate()
			{
				Debug.LogError("editor.move.layerdown");
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				int CurrentLayer = entity.getComponent<LayerComponent>(LayerComponent.index).myLayer;
				if (CurrentLayer > 0)
				{
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					lobj.changeEntityLayer(CurrentLayer - 1, entity);
					setEntityFreezing(entity, getLayerFreezing(CurrentLayer-1));
					setEntityVisibility(entity, getLayerVisibility(CurrentLayer-1));
					saveSnapshot();
					lobj.updateZOrder();
				}
			}, isAvailableForEditElement);
			// Mirror of layerdown. The top bound is SystemConstants.LayersNumber - 1, so on the
			// last layer nothing happens.
			Core.shortcutManager.registerShortcutAction(Str.create("editor.move.layerup"), delegate()
			{
				Debug.LogError("editor.move.layerup");
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				int CurrentLayer = entity.getComponent<LayerComponent>(LayerComponent.index).myLayer;
				if (CurrentLayer < SystemConstants.LayersNumber-1)
				{
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					lobj.changeEntityLayer(CurrentLayer + 1, entity);
					setEntityFreezing(entity, getLayerFreezing(CurrentLayer+1));
					setEntityVisibility(entity, getLayerVisibility(CurrentLayer+1));
					saveSnapshot();
					lobj.updateZOrder();
				}
			}, isAvailableForEditElement);
			
			// Works only while the LAYERS panel is open. It swaps the whole contents of the
			// current layer with the one below, then makes the lower index current. Repeated
			// presses therefore keep moving the same content down, e.g. 4 to 3 to 2.
			Core.shortcutManager.registerShortcutAction(Str.create("editor.swaplayer.down"), delegate()
			{
				Debug.LogError("editor.swaplayer.down");
				if (levelEditorMainWindow.getCurrentAdditionalWindowType() == AdditionalWindowType.LAYERS)
				{
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					int CurrentLayer = getCurrentLayer();
					if (CurrentLayer > 0)
					{
						lobj.swapLayers(CurrentLayer, CurrentLayer - 1);
						lobj.updateZOrder();
						setCurrentLayer(CurrentLayer - 1);
						saveSnapshot();
						lobj.updateZOrder();
					}
				}
			});
			// Upward counterpart of the layer swap, bounded by the last layer index.
			Core.shortcutManager.registerShortcutAction(Str.create("editor.swaplayer.up"), delegate()
			{
				Debug.LogError("editor.swaplayer.up");
				if (levelEditorMainWindow.getCurrentAdditionalWindowType() == AdditionalWindowType.LAYERS)
				{
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					int CurrentLayer = getCurrentLayer();
					if (CurrentLayer < SystemConstants.LayersNumber - 1)
					{
						lobj.swapLayers(CurrentLayer, CurrentLayer + 1);
						lobj.updateZOrder();
						setCurrentLayer(CurrentLayer + 1);
						saveSnapshot();
						lobj.updateZOrder();
					}
				}
			});		
			
			// Reorders the selected entity within its own layer, then saves and re-sorts z order.
			Core.shortcutManager.registerShortcutAction(Str.create("editor.move.upinlayer"), delegate()
			{
				Debug.LogError("editor.move.upinlayer");
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
				lobj.moveEntityUpOnLayer(entity);
				saveSnapshot();
				lobj.updateZOrder();
			}, isAvailableForEditElement);			

			
			Core.shortcutManager.registerShortcutAction(Str.create("editor.move.downinlayer"), delegate()
			{
				Debug.LogError("editor.move.downinlayer");
				Entity entity = CheatManager.getLevelEditor().getSelectedEntity();
				EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
				lobj.moveEntityDownOnLayer(entity);
				saveSnapshot();
				lobj.updateZOrder();
			}, isAvailableForEditElement);

			// Zoom is done by scaling the level object's transform, not the camera. Zoom out
			// subtracts 0.05 and clamps at 0.05, so a scale of 0.08 goes to 0.05 and stays there.
			// Zoom in has no upper bound.
			Core.shortcutManager.registerShortcutAction(strShortcutCameraZoomout, delegate()
			{
				myEditorScale -= 0.05f;
				if (myEditorScale < 0.05f)
				{
					myEditorScale = 0.05f;
				}
				LevelObject.getLevelObject().transform.localScale = new Vector3(myEditorScale, myEditorScale, 1.0f);
			}, delegate()
			{
				return Core.EDITOR_MODE;
			}, true);
			Core.shortcutManager.registerShortcutAction(strShortcutCameraZoomin, delegate()
			{
				myEditorScale += 0.05f;
				LevelObject.getLevelObject().transform.localScale = new Vector3(myEditorScale, myEditorScale, 1.0f);
			}, delegate()
			{
				return Core.EDITOR_MODE;
			}, true);
			// Every layer starts visible and unfrozen.
			for (int i = 0; i < SystemConstants.LayersNumber; i++)
			{
				layersVisibilityArray[i] = true;
				layersFreezingArray[i] = false;
			}
			// A click that hits nothing, or any non-left click, clears the selection. Clicks made
			// while Alt or Control is held keep the selection.
			IListenerHolder mouseClickListener = Core.eventRouter.registerListener<MouseClickEvent>(
				delegate(MouseClickEvent evt)
				{
					if (!Core.EDITOR_MODE)
					{
						return;
					}
					if (Core.windowManager.isAnyAltPressed() || Core.windowManager.isAnyControlPressed())
					{
						return;
					}
					if (Core.windowManager.isRaycastHitsEmpty() || evt.isLeftButtonClick == false)
					{
						unSelectEntities();
					}
				});
			// holder is declared before assignment so the delegate can unlisten itself, which
			// makes this a one-shot handler for the first level load. It creates the technical UI
			// sprite at z 600 with alpha 0.6, and its visibility comes from the ShowTechnicalUI
			// config entry, defaulting to true.
			IListenerHolder holder = null;
			holder = Core.eventRouter.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent evn)
			{
				holder.unlisten();
				myTechnicalUISprite = MeshAnimator.createFromResource(Str.create(SystemConstants.debugTechnicalUISprite), false);

				myTechnicalUISprite.setAlpha(0.6f);
				myTechnicalUISprite.setSequence(0,false);				
				myTechnicalUISprite.getBaseObject().transform.localPosition = new Vector3(0.0f, 0.0f, 600.0f);

				setTechnicalUIVisible(LevelEditorConfig.getBool("ShowTechnicalUI", true));
			});
			
			// Ties removal of the mouse-click listener to this Destroyable's handlers.
			addHandler(new HookHandler(
			           	delegate()
			           	{
			            	mouseClickListener.unlisten();
			           	}));
			
			// Rubber-band selection. Zero-size bounds (a plain click) and Control are ignored.
			// Without Shift, the band replaces the selection. With Shift, it toggles each entity
			// inside it. Entities are tested by their transform position converted to viewport
			// coordinates, so the band bounds are in viewport space.
			IListenerHolder rubberBandListener = Core.eventRouter.registerListener<RubberBandSelectionEvent>(
				delegate(RubberBandSelectionEvent evt)
				{
					if (!Core.EDITOR_MODE)
					{
						return;
					}
					if ((evt.bounds.size.x == 0.0f && evt.bounds.size.y == 0.0f)
					    || Core.windowManager.isAnyControlPressed())
					{
						return;
					}
					bool wasShiftPressed = Core.windowManager.isAnyShiftPressed();
					if (!wasShiftPressed)
					{
						unSelectEntities();
					}
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					if (lobj == null)
					{
						return;
					}
					// The count is taken after the optional clear. The comparison at the end then
					// fires at most one callback. For example, 3 selected, Shift-band toggles two
					// off and one on, giving 2 < 3, so onUnSelectEntities runs. An unchanged count
					// fires neither.
					int prevSelectedObjectsSize = mySelectedObjects.Count;
					for (int i = 0; i < SystemConstants.LayersNumber; i++)
					{
						List<VersionedEntity> entities = lobj.getEntities(i);
						for (int j = 0; j < entities.Count; j++)
						{
							VersionedEntity entity = entities[j];
							TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);

							if (evt.bounds.Contains(Core.mainCamera.WorldToViewportPoint(transformComponent.myTransform.position)))
							{
								if (wasShiftPressed)
								{
									if (mySelectedObjects.Contains(entity))
									{
										unSelectEntity(entity, false);
									}
									else
									{
										// selectEntity with forcedSelect false skips entities on
										// frozen or hidden layers, so the band cannot pick them.
										selectEntity(entity, false, false);
									}
								}
								else
								{
									if (!mySelectedObjects.Contains(entity))
									{
										selectEntity(entity, false, false);
									}
								}
							}
						}
					}
					if (prevSelectedObjectsSize > mySelectedObjects.Count)
					{
						onUnSelectEntities();
					}
					else if (prevSelectedObjectsSize < mySelectedObjects.Count)
					{
						onSelectEntities();
					}
				});
			
			addHandler(new HookHandler(
			           	delegate()
			           	{
			            	rubberBandListener.unlisten();
			           	}));

			// Fired by selectDot. It records the chosen dot and switches the side panel to
			// PROPERTIES so the dot can be edited.
			IListenerHolder clickOnDotListener = Core.eventRouter.registerListener<DotSelectedEvent>(
					delegate (DotSelectedEvent evt)
					{
						if (!Core.EDITOR_MODE)
						{
							return;
						}
						mySelectedDot = evt.dot;
						
						levelEditorMainWindow.setAdditionalWindowType(AdditionalWindowType.PROPERTIES);
						levelEditorMainWindow.setupAdditionalWindow();
					});

			addHandler(new HookHandler(
				delegate ()
				{
					clickOnDotListener.unlisten();
				}));
		}

		/// <summary>
		/// No-op before the first level load has created the sprite, and after its base object is
		/// no longer alive.
		/// </summary>
		public void setTechnicalUIVisible(Bool visible)
		{
			if (myTechnicalUISprite != null && myTechnicalUISprite.getBaseObject().isAlive())
			{
				myTechnicalUISprite.getBaseObject().setActive(visible);
			}
		}
		
		/// <summary>
		/// Static, so the clipboard is shared by every editor instance and survives the editor
		/// being destroyed. Entries are inactive entities parked under the clipboard holder and
		/// serve as templates for each paste.
		/// </summary>
		private static AutoArray<VersionedEntity> myClipboardEntities = new AutoArray<VersionedEntity>(8);

		/// <summary>
		/// Current zoom factor of the level object. World-space deltas and positions are divided by
		/// it to get level-local coordinates.
		/// </summary>
		private static float myEditorScale = 1.0f;
		private static readonly Str strShortcutCameraZoomout = Str.create("camera.zoom.out");
		private static readonly Str strShortcutCameraZoomin = Str.create("camera.zoom.in");

		/// <summary>
		/// Index equals layer number: pressing digit N makes layer N current and moves the
		/// selection there.
		/// </summary>
		private static KeyCode[] layersKeyCodes = new KeyCode[]
		{KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
			KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9,
		};

		public LevelEditorMainWindow levelEditorMainWindow;
		
		/// <summary>
		/// Spots created for the selected entity's dots. Each spot's name is its dot id as a
		/// string, which is the key used by the lookups below.
		/// </summary>
		protected AutoArray<Spot> mySpotsForDots = new AutoArray<Spot>(8);

		/// <summary>
		/// Per-layer flags indexed by layer number, read by isSelectableEntity and applied to
		/// entities by setEntityFreezing and setEntityVisibility.
		/// </summary>
		private AutoArray<bool> layersVisibilityArray = new AutoArray<bool>(8);
		private AutoArray<bool> layersFreezingArray = new AutoArray<bool>(8);

		private int myCurrentLayer;
		
		private MeshAnimator myTechnicalUISprite;

		/// <summary>
		/// Ordered list of selected entities. Several members treat a count of exactly one as "a
		/// single selected entity".
		/// </summary>
		private List<VersionedEntity> mySelectedObjects = new List<VersionedEntity>();
		public Dot mySelectedDot = null;

		/// <summary>
		/// Reset to true in cheatEditorMode. While false, Ctrl+S shows an info window and
		/// cheatSaveLevel returns without writing.
		/// </summary>
		public bool myIsSaveLevelAllowed = true;

		private static BaseObject myClipboardHolder = null;
		
		/// <summary>
		/// Creates the parked holder object on first use and reuses it afterwards, so all clipboard
		/// entities share one parent.
		/// </summary>
		private static BaseObject getClipboardHolder()
		{
			if (myClipboardHolder == null)
			{
				myClipboardHolder = BaseObject.createObject<BaseObject>(null);
				myClipboardHolder.name = "LevelEditorClipboardHolder";
				Core.park(myClipboardHolder.transform);
			}
			return myClipboardHolder;
		}

		/// <summary>
		/// Ctrl+C. First disposes the previous clipboard entries: it marks their unload policy to
		/// process, applies it and removes them from the entity engine. It then clones the
		/// selection in place, which leaves the originals in the level and selects the clones. The
		/// loop takes those clones out of the level, deactivates them and parents them under the
		/// holder. The net effect is a copy that leaves the level unchanged.
		/// </summary>
		private void addSelectedToClipboard()
		{
			for (int i = 0; i < myClipboardEntities.size(); i++)
			{
				VersionedEntity entity = myClipboardEntities[i];
				LevelUnloadedPoliciesComponent luComponent = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
				luComponent.Process = true;
				luComponent.apply(entity);
				Core.entityEngine.removeEntity(entity);
			}

			cloneSelectedEntities(Vector2.zero, false, false);
			
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			myClipboardEntities.clear();
			for (int i = 0; i < mySelectedObjects.Count; i++)
			{
				VersionedEntity entity = mySelectedObjects[i];
				TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
				// Only entities with a TransformComponent are moved into the clipboard. Their
				// unload policy Process flag is set false while they sit there.
				if (transformComponent != null)
				{
					myClipboardEntities.add(entity);
					lobj.removeEntity(entity);
					transformComponent.myTransform.gameObject.SetActive(false);

					getClipboardHolder().addChild(transformComponent.myTransform.gameObject);
					LevelUnloadedPoliciesComponent luComponent = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
					luComponent.Process = false;
				}
			}
			unSelectEntities(false);
		}
		
		/// <summary>
		/// Ctrl+V. Each clipboard template is cloned with zero offset into the current layer, not
		/// its source layer. The copies are reactivated and selected. Because the templates stay in
		/// the clipboard, the same content can be pasted repeatedly. The navigation graph rebuild
		/// is queued as a job with delay 0 rather than run inline.
		/// </summary>
		private void addObjectsFromClipboard()
		{
			unSelectEntities(false);
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			for (int i = 0; i < myClipboardEntities.size(); i++)
			{
				VersionedEntity newEntity = cloneEntity(myClipboardEntities[i], Vector2.zero);
				lobj.addEntity(myCurrentLayer, newEntity);
				selectEntity(newEntity, false, false);
				
				TransformComponent transformComponent = newEntity.getComponent<TransformComponent>(TransformComponent.index);
				if (transformComponent != null)
				{
					transformComponent.myTransform.gameObject.SetActive(true);
					LevelUnloadedPoliciesComponent luComponent = newEntity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
					luComponent.Process = true;
				}
			}
			lobj.updateZOrder();
			onSelectEntities();
			saveSnapshot();
			Core.jobProcessor.queueJob(0, delegate()
			{
				lobj.buildGraph();
			}, "buildGraph");
		}
		
		private void processShortcutsForSelectedObjects(KeyDownEvent evt)
		{
			if (Core.TEXT_INPUT_MODE)
			{
				return;
			}
			Entity selectedEntity = CheatManager.getLevelEditor().getSelectedEntity();
			// Removing a dot means removing it from the global list when it is global, destroying
			// its spot, and removing it from the entity's DotsComponent.
			if ((evt.myKeyCode == KeyCode.Delete) && (selectedEntity != null) && (mySelectedDot != null))
			{
				if (DotsComponent.isGlobalDot(mySelectedDot))
					DotsComponent.removeGlobalDot(mySelectedDot);
				removeSpotForDot(mySelectedDot);
				DotsComponent dots = selectedEntity.getComponent<DotsComponent>(DotsComponent.index);
				dots.myDots.removeByValue(mySelectedDot);
				mySelectedDot = null;
				levelEditorMainWindow.setupAdditionalWindow();
				saveSnapshot();
				return;
			}
			if (evt.myKeyCode == KeyCode.Insert || (Core.windowManager.isAnyControlPressed() && evt.myKeyCode == KeyCode.I))
			{   if (selectedEntity != null)
                {
				    DotsComponent dcomponent = selectedEntity.getComponent<DotsComponent>(DotsComponent.index);
				    if (dcomponent != null)
				    {
					    // A new dot gets a unique id and the entity's serializer object type as
					    // owner, and is immediately shown as a spot.
					    Dot dot = new Dot();
					    dot.myId = Core.createUniqueId();
					    SerializerComponent serializerComponent = selectedEntity.getComponent<SerializerComponent>(SerializerComponent.index);
					    dot.myOwner = serializerComponent.mySerializer.getObjectType();
					    dcomponent.myDots.add(dot);
					    addSpotForDot(selectedEntity, dot, this);
					    saveSnapshot();
				        return;
				    }
                }
			}	           
			if ((mySelectedObjects.Count > 0) && Core.windowManager.isAnyControlPressed())
			{
				if (evt.myKeyCode == KeyCode.C)
				{
					addSelectedToClipboard();
					return;
				}
			}
			if (Core.windowManager.isAnyControlPressed() && evt.myKeyCode == KeyCode.V)
			{
				addObjectsFromClipboard();
				return;
			}
			// Ctrl+] and Ctrl+[ move every selected entity to the top or bottom of its layer
			// order.
			if ((mySelectedObjects.Count > 0) && Core.windowManager.isAnyControlPressed())
			{
				switch (evt.myKeyCode)
				{
					case KeyCode.RightBracket:
						{
							EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
							lobj.moveEntitiesTopUpOnLayers(mySelectedObjects);
							lobj.updateZOrder();
							saveSnapshot();
						}
						break;
					case KeyCode.LeftBracket:
						{
							EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
							lobj.moveEntitiesTopDownOnLayers(mySelectedObjects);
							lobj.updateZOrder();
							saveSnapshot();
						}
						break;
				}
			}
			bool needSave = false;
			// A digit key sets the current layer and moves the selection there. For example,
			// pressing 3 makes layer 3 current and moves every selected entity to it. A snapshot
			// is saved even when nothing is selected.
			for (int i = 0; i < layersKeyCodes.Length; i++)
			{
				if (layersKeyCodes[i] == evt.myKeyCode)
				{
					needSave = true;
					setCurrentLayer(i);
					setSelectedEntitiesLayer(i);
				}
			}
			if (needSave)
			{
				saveSnapshot();
			}
			
			// Counts down because the Delete case removes the entity from mySelectedObjects inside
			// the call, which would shift later indexes in a forward loop.
			for (int i = mySelectedObjects.Count - 1; i >= 0; i--)
			{
				VersionedEntity entity = mySelectedObjects[i];
				_processShortcutsForSelectedObjects(evt, entity);
			}

			// Position flips and deletions change the level layout, so the graph is rebuilt in a
			// job queued with delay 100.
			if ((evt.myKeyCode == KeyCode.Home) || (evt.myKeyCode == KeyCode.End) || (evt.myKeyCode == KeyCode.Delete))
			{
				Core.jobProcessor.queueJob(100, delegate()
				{
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					lobj.buildGraph();
				}, "BuildGraphJob");
			}
		}

		public int getCurrentLayer()
		{
			return myCurrentLayer;
		}
		
		/// <summary>
		/// The LAYERS panel is rebuilt only when it is the one showing. Passing false skips the
		/// refresh.
		/// </summary>
		public void setCurrentLayer(int layer, bool updateWindow = true)
		{
			myCurrentLayer = layer;
			if (updateWindow && levelEditorMainWindow.getCurrentAdditionalWindowType() == AdditionalWindowType.LAYERS)
			{
				levelEditorMainWindow.setupAdditionalWindow();
			}
		}

		/// <summary>
		/// Applies one key to one selected entity. It always returns false.
		/// </summary>
		private bool _processShortcutsForSelectedObjects(KeyDownEvent evt, VersionedEntity selectedEntity)
		{
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			switch (evt.myKeyCode)
			{
				case KeyCode.Delete:
					{
						// Only the last entity in a multi-delete notifies. Iteration runs from the
						// end, so with 3 selected the calls pass false, false, then true, and the
						// panel is refreshed once.
						unSelectEntity(selectedEntity, mySelectedObjects.Count == 1);
						lobj.removeEntity(selectedEntity);
						TransformComponent transformComponent = selectedEntity.getComponent<TransformComponent>(TransformComponent.index);
						BaseObject.destroy(transformComponent.myTransform.gameObject, 0);
						lobj.updateZOrder();
						Core.entityEngine.removeEntity(selectedEntity);
						saveSnapshot();
						break;
					}
				// Home negates x, mirroring the entity's position across the vertical axis. End
				// negates y.
				case KeyCode.Home:
					{
						TransformDataComponent tDC = selectedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
						tDC.x = -tDC.x;
						saveSnapshot();
						break;
					}
				case KeyCode.End:
					{
						TransformDataComponent tDC = selectedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
						tDC.y = -tDC.y;
						saveSnapshot();
						break;
					}
				// H calls tiling on the mesh animator with fixed arguments and saves a snapshot.
				case KeyCode.H:
					{
						MeshAnimatorComponent mc = selectedEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
						MeshAnimatorImpl generator = mc.meshAnimator as MeshAnimatorImpl;
						generator.tiling(150,180);	
						saveSnapshot();
					}
					break;
			}
			return false;
		}
		
		/// <summary>
		/// Shift multiplies the step by 10, e.g. 0.01 becomes 0.1. The offset is added directly to
		/// the TransformDataComponent without dividing by myEditorScale, unlike mouse dragging.
		/// </summary>
		private void moveObjectView(Entity selectedEntity, Bool shift, float x, float y)
        {
			if (shift)
			{
				x *= 10;
				y *= 10;
			}
			
			TransformDataComponent tDC = selectedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			tDC.x += x;
			tDC.y += y;
			saveSnapshot();
		}
		
		/// <summary>
		/// Global editor shortcuts. After the switch, the key is always passed on to
		/// processShortcutsForSelectedObjects.
		/// </summary>
		public void processShortcuts(KeyDownEvent evt)
		{
			switch (evt.myKeyCode)
			{
				case KeyCode.S:
					if (Core.windowManager.isAnyControlPressed())
					{
						if (myIsSaveLevelAllowed)
						{
							// Ctrl+S saves to the numbered level resource when saving is allowed.
							// Otherwise it opens an info window with a header and a message.
							cheatSaveLevel();
						}
						else
						{
							InfoWindow window = Core.windowManager.openWindow<InfoWindow>(Str.create(SystemConstants.InfoWindowPath), WindowType.System);
							window.setHeadText("Уровень не может быть сохранен!");								
							window.setInfoText("Необходимо перезагрузить уровень или перезайти в редактор");
						}
					}
					break;
				case KeyCode.F:
					if (Core.windowManager.isAnyControlPressed() && !Str.isNullOrEmpty(levelEditorMainWindow.getSelectedObjectType()))
					{
						fillWithObjects(levelEditorMainWindow.getSelectedObjectType());
						saveSnapshot();
					}
					break;
				// Ctrl+A clears the selection, then selects every entity on every layer. With
				// Shift held, the flag is passed as forcedSelect, which also selects entities on
				// frozen or hidden layers.
				case KeyCode.A:
					if (Core.windowManager.isAnyControlPressed())
					{
						bool wasShiftPressed = false;
						if (Core.windowManager.isAnyShiftPressed())
						{
							wasShiftPressed = true;
						}
						unSelectEntities();
						EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
						for (int i = 0; i < SystemConstants.LayersNumber; i++)
						{
							List<VersionedEntity> entities = lobj.getEntities(i);
							selectEntities(entities, wasShiftPressed);
						}
					}
					break;
				// Ctrl+Z undoes and Ctrl+Shift+Z redoes. The selection is cleared first because
				// the level is reloaded.
				case KeyCode.Z:
					if (Core.windowManager.isAnyControlPressed())
					{
						unSelectEntities();
						if (Core.windowManager.isAnyShiftPressed())
						{
							redoSnapshot();
						}
						else
						{
							undoSnapshot();
						}
					}
					break;
				// With the LAYERS panel open, Alt+O sorts the current layer with YOrderComparer,
				// unless it is the last layer, and Ctrl+O sorts every layer. The sorted lists
				// become the new order in the level object.
				case KeyCode.O:
					if (Core.windowManager.isAnyAltPressed() && levelEditorMainWindow.getCurrentAdditionalWindowType() == AdditionalWindowType.LAYERS)
					{
						EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
						int CurrentLayer = getCurrentLayer();
						if (CurrentLayer < SystemConstants.LayersNumber - 1)
						{
							List<VersionedEntity> layer = lobj.getEntities(CurrentLayer);
							
							layer.Sort(new YOrderComparer<VersionedEntity>());
							lobj.updateZOrder(CurrentLayer);
							saveSnapshot();
						}
					}
					else if (Core.windowManager.isAnyControlPressed() && levelEditorMainWindow.getCurrentAdditionalWindowType() == AdditionalWindowType.LAYERS)
					{
						EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
						for (int i = 0; i < SystemConstants.LayersNumber; i++)
						{
							List<VersionedEntity> layer = lobj.getEntities(i);
							
							layer.Sort(new YOrderComparer<VersionedEntity>());
						}
						saveSnapshot();
						lobj.updateZOrder();
					}
					break;
			}
			processShortcutsForSelectedObjects(evt);
		}
		
		/// <summary>
		/// Tiles the area around the origin with copies of one mesh type. Spot types return at
		/// once. The cell size is the hover collider size of the first created entity. Each cell
		/// places four copies mirrored into all four quadrants. For example, a 2x1 cell with a
		/// right-top point of (5,3) steps x through 0, 2, 4 and y through 0, 1, 2, placing copies
		/// at (±(x+1), ±(y+0.5)): 36 entities.
		/// </summary>
		public void fillWithObjects(Str type)
		{
			List<Str> spotTypes = EELevelObject.getSpotTypeNames();
			int spotTypeIndex = spotTypes.IndexOf(type);
			if (spotTypeIndex != -1)
			{
				return;
			}
			Vector3 maxVector = new Vector3();
			for (float y = 0.0f; y < CameraUtils.getRightTopPoint().y; y += maxVector.y)
			{
				for (float x = 0.0f; x < CameraUtils.getRightTopPoint().x; x += maxVector.x)
				{
					VersionedEntity entity1 = createEntityByType(type);
					// maxVector is zero only before the first entity is measured. Once it is set,
					// the loop increments use the real cell size.
					if (maxVector == Vector3.zero)
					{
						MeshAnimatorComponent meshAnimatorComponent = entity1.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
						MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
						
						maxVector = meshAnimator.getBaseObject().getHoverCollider().bounds.size;
					}
					addObjectToGrid(entity1, x + maxVector.x / 2, y + maxVector.y / 2);
					VersionedEntity entity2 = createEntityByType(type);
					addObjectToGrid(entity2, x + maxVector.x / 2, -y - maxVector.y / 2);
					VersionedEntity entity3 = createEntityByType(type);
					addObjectToGrid(entity3, -x - maxVector.x / 2, y + maxVector.y / 2);
					VersionedEntity entity4 = createEntityByType(type);
					addObjectToGrid(entity4, -x - maxVector.x / 2, -y - maxVector.y / 2);
				}
			}
		}

		/// <summary>
		/// The level's scale is reset to one while the entity is added and restored afterwards.
		/// Coordinates are divided by myEditorScale to turn world positions into level-local ones,
		/// e.g. at scale 0.5 a world x of 3 becomes tDC.x 6.
		/// </summary>
		private void addObjectToGrid(VersionedEntity entity, float x, float y)
        {
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			if (lobj == null)
			{
				return;
			}

			LevelObject.getLevelObject().transform.localScale = Vector3.one;
			
            lobj.addEntity(myCurrentLayer, entity);
            
            TransformDataComponent tDC = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			tDC.x = x / myEditorScale;
            tDC.y = y / myEditorScale;
    
            setEdit_Mode(entity);
            
            lobj.updateZOrder();
            
            LevelObject.getLevelObject().transform.localScale = new Vector3(myEditorScale, myEditorScale, 1.0f);
        }

		/// <summary>
		/// Places a new entity under the mouse, selects it alone and saves a snapshot.
		/// </summary>
		public Entity addObject(Str type)
		{
			VersionedEntity entity = createEntityByType(type);
			Vector3 point = Core.windowManager.getMousePoint();
			point = Core.mainCamera.ScreenToWorldPoint(point);
			addObjectToGrid(entity, point.x, point.y);
			reSelectEntity(entity);
			saveSnapshot();
			return entity;
		}

		/// <summary>
		/// Names found in the spot type list become spot entities built from their index. Any other
		/// name becomes a mesh entity whose decor flag comes from the DefaultDecor config entry
		/// (default true). It starts on its default sequence and gets a collider so it can be
		/// clicked.
		/// </summary>
		private VersionedEntity createEntityByType(Str type)
		{
			VersionedEntity entity;
			List<Str> spotTypes = EELevelObject.getSpotTypeNames();
			int spotTypeIndex = spotTypes.IndexOf(type);
			if (spotTypeIndex != -1)
			{
				entity = new SpotSerializer(spotTypeIndex).createEntity();
			}
			else
			{
				entity = new MeshAnimatorSerializer(type).createEntity();
				SerializerComponent serializerComponent = entity.getComponent<SerializerComponent>(SerializerComponent.index);
				serializerComponent.mySerializer.isDecor = LevelEditorConfig.getBool("DefaultDecor", true);
				MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
                meshAnimator.setSequence(meshAnimator.getDefaultSequence(), false);
				
				meshAnimator.addCollider();
			}
			return entity;
		}

		/// <summary>
		/// Resets every level spot's frame to its own type, undoing the frame-3 highlight set by
		/// showNearestSpot.
		/// </summary>
		private void setOwnTypeToSpots()
		{
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			if (lobj != null)
			{
				IAutoArrayRO<Entity> spots = lobj.getSpots();
				for (int i = 0; i < spots.size(); i++)
				{
					Entity spot = spots[i];
					SpotComponent spotComponent = spot.getComponent<SpotComponent>(SpotComponent.index);
					spotComponent.mySpot.setFrame(spotComponent.mySpot.getType());
				}
			}
		}

		/// <summary>
		/// Pending highlight job. It is kept so that a newer request can cancel the older one.
		/// </summary>
		private FunctionJob myShowNearestSpotForSelectedEntityJob = null;

		/// <summary>
		/// Called on every drag step. Cancelling the pending job means at most one lookup is
		/// queued. The job checks the selection again when it runs, does nothing for spots or
		/// multi-selections, and uses the blocker dot's position if the entity has one, otherwise
		/// its pivot dot.
		/// </summary>
		private void showNearestSpotForSelectedEntity()
		{
			if (myShowNearestSpotForSelectedEntityJob != null)
			{
				Core.jobProcessor.cancelJob(myShowNearestSpotForSelectedEntityJob);
			}
			myShowNearestSpotForSelectedEntityJob = Core.jobProcessor.queueJob(0, delegate()
			{
				if (mySelectedObjects.Count == 1)
				{
					SpotComponent spotComponent = mySelectedObjects[0].getComponent<SpotComponent>(SpotComponent.index);
					if (spotComponent != null)
					{
						return; // mySelectedObjects[0] is spot, no need nearest spot
					}
					if (DotsComponent.getDotForEntity(mySelectedObjects[0], SystemStrings.str_blocker) != null)
					{
						showNearestSpot(DotsComponent.getDotAbsolutePositionForEntity(mySelectedObjects[0], SystemStrings.str_blocker));
					}
					else
					{
						showNearestSpot(DotsComponent.getDotAbsolutePositionForEntity(mySelectedObjects[0], SystemStrings.str_pivot));
					}
				}
			}, "ShowNearestSpotForSelectedEntityJob");
		}

		/// <summary>
		/// myCloneDone limits an Alt-drag to one clone per drag and switches delta handling to
		/// incremental. myDrapDropInProcess blocks selectDot while an entity is being dragged.
		/// </summary>
		private bool myCloneDone = false;
		private bool myDrapDropInProcess = false;
		
		/// <summary>
		/// Folder number for the next snapshot. It only increases, so each snapshot gets a fresh
		/// folder.
		/// </summary>
		private static int _idGenerator = 0;

		/// <summary>
		/// undoSnapshots holds snapshot ids with the current state last. redoSnapshots holds states
		/// that were undone, with the next redo last.
		/// </summary>
		private static List<int> undoSnapshots = new List<int>();
		private static List<int> redoSnapshots = new List<int>();

		/// <summary>
		/// Needs at least two entries, since the last one is the current state. With [0,1,2], id 2
		/// moves to redo, leaving [0,1], and folder 1 is loaded. The level number is captured
		/// before the asynchronous load and put back on the loaded level object, and
		/// cheatEditorMode re-enters the editor.
		/// </summary>
		private void undoSnapshot()
		{
			int pos = undoSnapshots.Count - 1;
			if (pos > 0)
			{
				redoSnapshots.Add(undoSnapshots[pos]);
				undoSnapshots.RemoveAt(pos);
				string path = Core.APPLICATION_SAVES_PATH + "/editor/tempLevel/" + undoSnapshots[pos-1];
				path += "/level.txt";
				unSelectEntities(false);
				Core.reloadAllConfigs();
				Core.EDITOR_MODE = true;
				Core.levelManager.loadLevelAsync(Str.create(path), 0, false, true);
				IListenerHolder holder = null;
				int levelNum = LevelObject.getLevelObject().getLevelNum();
				holder = Core.eventRouter.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent evn)
				{
					holder.unlisten();
					evn.levelObject.setLevelNum(levelNum);
					cheatEditorMode();
				});
			}
		}
		
		/// <summary>
		/// Continuing the undo example, redo [2] moves 2 back, giving undo [0,1,2], and reloads
		/// folder 2 the same way as undo.
		/// </summary>
		private void redoSnapshot()
		{
			if (redoSnapshots.Count > 0)
			{
				int id = redoSnapshots[redoSnapshots.Count - 1];
				undoSnapshots.Add(id);
				redoSnapshots.RemoveAt(redoSnapshots.Count - 1);
				string path = Core.APPLICATION_SAVES_PATH + "/editor/tempLevel/" + id;
				path += "/level.txt";
				unSelectEntities(false);
				Core.reloadAllConfigs();
				Core.EDITOR_MODE = true;
				Core.levelManager.loadLevelAsync(Str.create(path), 0, false, true);
				IListenerHolder holder = null;
				int levelNum = LevelObject.getLevelObject().getLevelNum();
				holder = Core.eventRouter.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent evn)
				{
					holder.unlisten();
					evn.levelObject.setLevelNum(levelNum);
					cheatEditorMode();
				});
			}
		}
		
		/// <summary>
		/// Any new edit clears the redo stack, so history does not branch. The whole level is
		/// serialized to JSON in tempLevel/&lt;id&gt;/level.txt and the id is pushed as the current
		/// state. Without an EELevelObject, the redo stack is still cleared but nothing is written.
		/// </summary>
		public void saveSnapshot()
		{
			redoSnapshots.Clear();
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			if(lobj != null)
			{
				string path = Core.APPLICATION_SAVES_PATH + "/editor/tempLevel/" + _idGenerator;
				Directory.CreateDirectory(path);
				path += "/level.txt";
				TextFile textFile = new TextFile(path);
				JsonSerializer serializer = new JsonSerializer();
				lobj.serialize(serializer);
				textFile.write(serializer.serialize());
				undoSnapshots.Add(_idGenerator);
				_idGenerator++;
			}
		}

		/// <summary>
		/// Installs six editor delegates on the entity through _editor_setDelegates: click
		/// selection, drag start, drag step, drag end, and showing and hiding the info popup. It is
		/// called for every entity created, cloned or loaded in editor mode.
		/// </summary>
		private void setEdit_Mode(VersionedEntity entity)
		{
			EditorEntityUtils._editor_setDelegates(entity,
				delegate()
				{
					// Shift toggles this entity in the selection. Otherwise, a selectable entity
					// replaces the selection, and with AutoSelectLayer (default true) the current
					// layer follows the entity's layer.
					levelEditorMainWindow.hideObjectInfoPopup();
					if (levelEditorMainWindow != null)
					{
						if (Core.windowManager.isAnyShiftPressed())
						{
							if (mySelectedObjects.IndexOf(entity) == -1)
							{
								selectEntity(entity, false);
							}
							else
							{
								unSelectEntity(entity);
							}
						}
						else if (isSelectableEntity(entity))
						{
							unSelectEntities(false);
							selectEntity(entity, false);
							if (LevelEditorConfig.getBool("AutoSelectLayer", true))
							{
								setCurrentLayer(entity.getComponent<LayerComponent>(LayerComponent.index).myLayer);
							}
						}
					}
				},
				delegate()
				{
					// An unselected entity under the drag is selected first, added with Shift or
					// alone without it. Dragging an already selected entity therefore moves the
					// whole group.
					levelEditorMainWindow.hideObjectInfoPopup();
					if (mySelectedObjects.IndexOf(entity) == -1)
					{
						if (Core.windowManager.isAnyShiftPressed())
						{
							selectEntity(entity, false);
						}
						else
						{
							reSelectEntity(entity);
						}
					}
					myDrapDropInProcess = true;
					// Holding left Alt at drag start clones the selection once. The drag then
					// continues on the copies and the originals stay in place.
					if (Core.windowManager.isKeyPressed(KeyCode.LeftAlt) && !myCloneDone)
					{                
						cloneSelectedEntities();
						myLastDelta = Vector3.zero;
						myCloneDone = true;
					}
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					if (lobj != null)
					{
						// Colliders of all unselected entities are turned off during the drag so
						// they do not catch the pointer.
						for (int i = 0; i < SystemConstants.LayersNumber; i++)
						{
							List<VersionedEntity> entities = lobj.getEntities(i);
							for (int j = 0; j < entities.Count; j++)
							{
								VersionedEntity ent = entities[j];
								if (!mySelectedObjects.Contains(ent))
								{
									EditorEntityUtils._editor_enableCollider(ent, false);
								}
							}
						}
					}
				},
				delegate(Vector3 delta)
				{
					levelEditorMainWindow.hideObjectInfoPopup();
					
					// After a clone, the incoming delta is treated as a running total since the
					// drag began and turned into a step. For example, 0.2 then 0.5 gives steps of
					// 0.2 and 0.3. Without a clone, the delta is used as given.
					if (myCloneDone)
					{
						Vector3 curDelta = delta;
						delta = delta - myLastDelta;
						myLastDelta = curDelta;
					}

					for (int i = 0; i < mySelectedObjects.Count; i++)
					{
						Entity selectedEntity = mySelectedObjects[i];
						TransformDataComponent tDC = selectedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
						// Dividing by the zoom keeps entities under the pointer: at scale 0.5, a
						// world delta of 1 moves the entity 2 local units.
						tDC.x += delta.x / myEditorScale;
						tDC.y += delta.y / myEditorScale;
						levelEditorMainWindow.updateTransformProperty();
					}

					showNearestSpotForSelectedEntity();
				},
				delegate()
				{
					// Drag end. Colliders come back only on visible, unfrozen layers, so frozen
					// layers stay unclickable. The clone flag is reset, the graph is rebuilt
					// inline and a snapshot is saved.
					myDrapDropInProcess = false;
					levelEditorMainWindow.hideObjectInfoPopup();
					EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
					if (lobj != null)
					{
						for (int i = 0; i < SystemConstants.LayersNumber; i++)
						{
							if (getLayerVisibility(i) && !getLayerFreezing(i))
							{
								List<VersionedEntity> entities = lobj.getEntities(i);
								for (int j = 0; j < entities.Count; j++)
								{
									Entity ent = entities[j];
									EditorEntityUtils._editor_enableCollider(ent);
								}
							}
						}
					}
					myCloneDone = false;
					lobj.buildGraph();
					saveSnapshot();
				},
				delegate()
				{
					// Shows the info popup for this entity.
					levelEditorMainWindow.showObjectInfoPopup(entity);
				},
				delegate()
				{
					// Hides the info popup.
					levelEditorMainWindow.hideObjectInfoPopup();
				}
			);
		}

		/// <summary>
		/// The copy comes from the source's serializer. Its position is the source position plus
		/// the offset, and it gets editor delegates. It is not added to the level; callers do that.
		/// </summary>
		private VersionedEntity cloneEntity(VersionedEntity entity, Vector2 positionOffset = new Vector2())
		{
			VersionedEntity newEntity = (VersionedEntity) entity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.cloneEntity();
			EditorEntityUtils._editor_enableCollider(newEntity);
			TransformDataComponent tDC = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			TransformDataComponent newtDC = newEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			newtDC.x = tDC.x + positionOffset.x;
			newtDC.y = tDC.y + positionOffset.y;
			setEdit_Mode(newEntity);
			return newEntity;
		}

		private void cloneSelectedEntities(Vector2 positionOffset = new Vector2(), bool callOnSelect = true, bool saveSnapshotNeed = true)
		{
			// The list is copied first because unSelectEntities empties mySelectedObjects.
			List<VersionedEntity> list = new List<VersionedEntity>(mySelectedObjects);
			unSelectEntities(false);
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			if (lobj != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					LayerComponent lc = list[i].getComponent<LayerComponent>(LayerComponent.index);
					VersionedEntity copiedEntity = cloneEntity(list[i], positionOffset);
					// Each clone goes to its source's layer, and the clones end up as the
					// selection.
					lobj.addEntity(lc.myLayer, copiedEntity);
					selectEntity(copiedEntity, false, false);
				}
				lobj.updateZOrder();
				if (callOnSelect)
				{
					onSelectEntities();
				}
				if (saveSnapshotNeed)
				{
					saveSnapshot();
				}
			}
		}

		/// <summary>
		/// Removes only the first matching entry and does nothing if the entity is not selected.
		/// </summary>
		public void unSelectEntity(VersionedEntity entity, bool callOnUnSelect = true)
		{
			EditorEntityUtils._editor_setSelected(entity, false, this);
			mySelectedObjects.Remove(entity);
			if (callOnUnSelect)
			{
				onUnSelectEntities();
			}
		}
		
		public void unSelectEntities(bool callOnUnSelect = true)
		{
			// Counts down because unSelectEntity removes from the list being walked.
			for (int i = mySelectedObjects.Count - 1; i >= 0; i--)
			{
				VersionedEntity ent = mySelectedObjects[i];
				unSelectEntity(ent, false);
			}
			if (callOnUnSelect)
			{
				onUnSelectEntities();
			}
		}

		/// <summary>
		/// Deselects only the entities on the given layer.
		/// </summary>
		public void unSelectEntities(int layer, bool callOnUnSelect = true)
		{
			for (int i = mySelectedObjects.Count - 1; i >= 0; i--)
			{
				var entity = mySelectedObjects[i];
				if (entity.getComponent<LayerComponent>(LayerComponent.index).myLayer == layer)
				{
					unSelectEntity(entity, false);
				}
			}
			if (callOnUnSelect)
			{
				onUnSelectEntities();
			}
		}

		/// <summary>
		/// Refreshes the editor after deselection. With one entity left, it highlights that
		/// entity's nearest spot and rebuilds the panel. With several, it rebuilds the panel. With
		/// none, it resets spot frames and clears the panel.
		/// </summary>
		public void onUnSelectEntities()
		{
			if (mySelectedObjects.Count == 1)
			{
				showNearestSpotForSelectedEntity();
				levelEditorMainWindow.setupAdditionalWindow();
			}
			else if (mySelectedObjects.Count > 1)
			{
				levelEditorMainWindow.setupAdditionalWindow();
			}
			else
			{
				setOwnTypeToSpots();
				if (levelEditorMainWindow != null)
				{
					levelEditorMainWindow.clearAdditionalWindow();
				}
			}
		}

		public void reSelectEntity(VersionedEntity entity)
		{
			unSelectEntities(false);
			selectEntity(entity, false);
		}
		
		public void reSelectEntities(IEnumerable<VersionedEntity> entities)
		{
			unSelectEntities(false);
			selectEntities(entities);
		}

		/// <summary>
		/// Entities on frozen or hidden layers are skipped unless forcedSelect is set. The callback
		/// runs even when the entity was skipped.
		/// </summary>
		public void selectEntity(VersionedEntity entity, bool forcedSelect = false, bool callOnSelect = true)
		{
			if (forcedSelect || isSelectableEntity(entity))
			{
				mySelectedObjects.Add(entity);
				EditorEntityUtils._editor_setSelected(entity, true, this);
			}
			
			if (callOnSelect)
			{
				onSelectEntities();
			}
		}
		
		/// <summary>
		/// Selects each entity without callbacks, then notifies once at the end.
		/// </summary>
		public void selectEntities(IEnumerable<VersionedEntity> entities, bool forcedSelect = false, bool callOnSelect = true)
		{
			foreach (var entity in entities)
			{
				selectEntity(entity, forcedSelect, false);
			}
			if (callOnSelect)
			{
				onSelectEntities();
			}
		}
		
		/// <summary>
		/// Same three-way refresh as onUnSelectEntities, run after selection grows.
		/// </summary>
		public void onSelectEntities()
		{
			if (mySelectedObjects.Count == 1)
			{
				showNearestSpotForSelectedEntity();
				levelEditorMainWindow.setupAdditionalWindow();
			}
			else if (mySelectedObjects.Count > 1)
			{
				levelEditorMainWindow.setupAdditionalWindow();
			}
			else
			{
				levelEditorMainWindow.clearAdditionalWindow();
				setOwnTypeToSpots();
			}
		}
		
		/// <summary>
		/// An entity is selectable only when its layer is visible and not frozen.
		/// </summary>
		private bool isSelectableEntity(Entity entity)
		{
			LayerComponent lc = entity.getComponent<LayerComponent>(LayerComponent.index);
			return !getLayerFreezing(lc.myLayer) && getLayerVisibility(lc.myLayer);
		}

		/// <summary>
		/// Running drag total from the previous step. It is used only after an Alt-clone.
		/// </summary>
		private Vector3 myLastDelta = Vector3.zero;

		/// <summary>
		/// Each selected entity moves to the layer and takes on that layer's freezing and
		/// visibility. Z order is recomputed after every entity.
		/// </summary>
		public void setSelectedEntitiesLayer(int layer)
		{
			foreach (var entity in mySelectedObjects)
			{
				EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
				lobj.changeEntityLayer(layer, entity);
				setEntityFreezing(entity, getLayerFreezing(layer));
				setEntityVisibility(entity, getLayerVisibility(layer));
				lobj.updateZOrder();
			}
		}

		public bool getLayerFreezing(int layer)
		{
			return layersFreezingArray[layer];
		}

		public bool isCurrentLayerFrozen()
		{
			return getLayerFreezing(myCurrentLayer);
		}

		/// <summary>
		/// The flag is stored only while an EELevelObject exists, and it is applied to every entity
		/// currently on the layer. Freezing works by removing colliders.
		/// </summary>
		public void setLayerFreezing(int layer, bool isFrozen)
		{
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			if (lobj == null)
			{
				return;
			}
			layersFreezingArray[layer] = isFrozen;
			List<VersionedEntity> layerElements = lobj.getEntities(layer);
			for (int i = 0; i < layerElements.Count; i++)
			{
				setEntityFreezing(layerElements[i], isFrozen);
			}
		}
		
		/// <summary>
		/// Handles mesh and spot entities. An entity with neither component is left unchanged.
		/// </summary>
		public void setEntityFreezing(Entity entity, bool isFrozen)
		{
			MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (meshAnimatorComponent != null)
			{
				MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
				if (isFrozen)
				{
					meshAnimator.removeCollider();
				}
				else
				{
					meshAnimator.addCollider();
				}
			}
			SpotComponent spotComponent = entity.getComponent<SpotComponent>(SpotComponent.index);
			if (spotComponent != null)
			{
				Spot spot = spotComponent.mySpot;
				if (isFrozen)
				{
					spot.removeCollider();
				}
				else
				{
					spot.addCollider();
				}
			}
		}

		/// <summary>
		/// Returns null for zero or several selected entities. This is why single-entity shortcuts
		/// do nothing during a multi-selection.
		/// </summary>
		public VersionedEntity getSelectedEntity()
		{
			if (mySelectedObjects.Count == 1)
			{
				return mySelectedObjects[0];
			}
			return null;
		}
		
		/// <summary>
		/// Returns the live list, so callers see later changes and can change the selection
		/// directly.
		/// </summary>
		public List<VersionedEntity> getSelectedEntities()
		{
			return mySelectedObjects;
		}
		
		public int getSelectedEntitiesCount()
		{
			return mySelectedObjects.Count;
		}

		public bool getLayerVisibility(int layer)
		{
			return layersVisibilityArray[layer];
		}
		
		public bool isCurrentLayerVisible()
		{
			return getLayerVisibility(myCurrentLayer);
		}
		
		/// <summary>
		/// Visibility works by activating or deactivating each entity's base object. Like freezing,
		/// it is stored only when an EELevelObject exists.
		/// </summary>
		public void setLayerVisibility(int layer, bool isVisible)
		{
			EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
			if (lobj == null)
			{
				return;
			}
			layersVisibilityArray[layer] = isVisible;
			List<VersionedEntity> layerElements = lobj.getEntities(layer);
			for (int i = 0; i < layerElements.Count; i++)
			{
				setEntityVisibility(layerElements[i], isVisible);
			}
		}
		
		public void setEntityVisibility(Entity entity, bool isVisible)
		{
			MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (meshAnimatorComponent != null)
			{
				MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
				meshAnimator.getBaseObject().setActive(isVisible);
			}
			SpotComponent spotComponent = entity.getComponent<SpotComponent>(SpotComponent.index);
			if (spotComponent != null)
			{
				Spot spot = spotComponent.mySpot;
				spot.getBaseObject().setActive(isVisible);
			}
		}

		/// <summary>
		/// Enters or leaves editor mode depending on Core.EDITOR_MODE, which callers set before
		/// calling. Entering pauses manuscript execution, opens the main window with rubber-band
		/// and 4x3 work-screen components, installs editor delegates on every entity, queues a
		/// graph build and unpauses time. Leaving closes the window, restores the cursor and
		/// scripts, and destroys this editor.
		/// </summary>
		public void cheatEditorMode()
		{
			// The list is cleared without _editor_setSelected, which suits a freshly loaded level.
			mySelectedObjects.Clear();
			mySelectedDot = null;
            myIsSaveLevelAllowed = true;
			Core.getBootManager().showUI(!Core.EDITOR_MODE);
			if (Core.EDITOR_MODE)
			{
				ManuscriptEngine.allowExecution(false);
				levelEditorMainWindow = Core.windowManager.openWindow<LevelEditorMainWindow>(LevelEditorMainWindow.strName, WindowType.HUD);
				levelEditorMainWindow.addComponent<RubberBand>();
				levelEditorMainWindow.addComponent<WorkScreen4x3>();

                EELevelObject lo = LevelObject.getLevelObject() as EELevelObject;
                if (lo != null)
                {
					for (int i = 0; i < SystemConstants.LayersNumber; i++)
					{
						List<VersionedEntity> entities = lo.getEntities(i);
						for (int j = 0; j < entities.Count; j++)
						{
							VersionedEntity entity = entities[j];
							setEdit_Mode(entity);
						}
					}
                    Core.jobProcessor.queueJob(0, delegate()
                    {
                        lo.buildGraph();
                    }, "buildGraph");
                }
				Core.cursorManager.resetCursor();
				TimeManager.setPause(false);
			}
			else
			{
				CheatManager.clearLevelEditor();
				levelEditorMainWindow.destroy();
				Core.cursorManager.setCursor(0);
				ManuscriptEngine.allowExecution(true);
				destroy();
			}
		}

		/// <summary>
		/// Level numbers run from 1 to LevelsNumber + TestLevelsNumber and wrap around. For
		/// example, with a total of 50, level 50 is followed by level 1.
		/// </summary>
		public static void editNextLevel()
		{
			LevelObject lo = LevelObject.getLevelObject();
			if (lo == null)
			{
				return;
			}
			int levelNum = lo.getLevelNum() + 1;
			if (levelNum > SystemConstants.LevelsNumber + SystemConstants.TestLevelsNumber)
			{
				levelNum = 1;
			}
			CheatManager.editLevel(levelNum);
		}
		
		/// <summary>
		/// Wraps from 1 down to the last level number.
		/// </summary>
		public static void editPrevLevel()
		{
			LevelObject lo = LevelObject.getLevelObject();
			if (lo == null)
			{
				return;
			}
			int levelNum = lo.getLevelNum() - 1;
			if (levelNum < 1)
			{
				levelNum = SystemConstants.LevelsNumber + SystemConstants.TestLevelsNumber;
			}
			CheatManager.editLevel(levelNum);
		}
		
		/// <summary>
		/// Replays the current level, then re-enters editor mode once, on the first
		/// LevelLoadedEvent.
		/// </summary>
		public void reloadLevelAndEnterEditorMode()
		{
			unSelectEntities(false);
			Core.reloadAllConfigs();
			Core.EDITOR_MODE = true;
			Core.getBootManager().replayLevel();
			IListenerHolder holder = null;
			holder = Core.eventRouter.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent evn)
			{
				holder.unlisten();
				cheatEditorMode();
				
			});
		}
		
		/// <summary>
		/// Loads the temp level resource. It does nothing when no level is loaded, and on load it
		/// re-enters editor mode.
		/// </summary>
		public void loadLevelFromTempFileAndEnterEditorMode()
		{
			unSelectEntities(false);
			Core.reloadAllConfigs();
			LevelObject levelObject = LevelObject.getLevelObject();
			if (levelObject != null)
			{
				Core.EDITOR_MODE = true;
				Core.levelManager.loadLevelAsync(Str.create("Data/Levels/tempLevel"), 0, true, false);
				IListenerHolder holder = null;
				holder = Core.eventRouter.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent evn)
				{
					holder.unlisten();
					cheatEditorMode();
				});
			}
		}

		/// <summary>
		/// Writes to level plus the number padded to three digits, e.g. level 7 goes to
		/// level007.txt. Any exception is registered, logged and shown in an info window, and
		/// complete runs only after a successful save.
		/// </summary>
		public void cheatSaveLevel(VoidDelegate complete = null)
		{
			EELevelObject lskelet = LevelObject.getLevelObject() as EELevelObject;
			if (lskelet == null || !myIsSaveLevelAllowed)
			{
				return;
			}
			log.info("Save level started");
			try
			{
				lskelet.save("Assets/Resources/Common/Data/Levels/level" + StringUtils.intToStrWithLeadingZeros(lskelet.getLevelNum(), 3) + ".txt");
				if (complete != null)
				{
					complete();
				}
			}
			catch (Exception ex)
			{
				Core.errorManager.registerException(ex, string.Empty);
				Debug.LogError(ex.Message);
				Debug.LogError(ex.StackTrace);
				Debug.LogError(ex.GetType().ToString());
				InfoWindow window = Core.windowManager.openWindow<InfoWindow>(Str.create(SystemConstants.InfoWindowPath), WindowType.System);
				window.setHeadText("Ошибка при сохранении уровня!");								
				window.setInfoText(ex.Message);
			}
			log.info("Save level finished");
		}

		/// <summary>
		/// Writes the level to tempLevel.txt, the file loadLevelFromTempFileAndEnterEditorMode
		/// reads from Data/Levels/tempLevel.
		/// </summary>
		public void cheatSaveLevelToTempFile()
		{
			EELevelObject lskelet = LevelObject.getLevelObject() as EELevelObject;
			if (lskelet == null)
			{
				return;
			}
			log.info("Save level to temp file started");
			lskelet.save("Assets/Resources/Common/Data/Levels/tempLevel.txt");
			log.info("Save level to temp file finished");
		}

		/// <summary>
		/// Removes the temp level file only if it exists, and only while an EELevelObject is
		/// loaded.
		/// </summary>
		public void cheatDeleteLevelTempFile()
		{
			EELevelObject lskelet = LevelObject.getLevelObject() as EELevelObject;
			if (lskelet == null)
			{
				return;
			}
			string tempPath = "Assets/Resources/Common/Data/Levels/tempLevel.txt";
			if (File.Exists(tempPath))
			{
				File.Delete(tempPath);
			}
		}
		
		public void clearSelectedDot()
		{
			mySelectedDot = null;
		}
		
		/// <summary>
		/// EDITOR_MODE is cleared before cheatEditorMode so that the exit branch runs.
		/// </summary>
		public void closeEditor()
		{
			log.info("Close Level Editor");
			unSelectEntities(false);
			Core.EDITOR_MODE = false;

			cheatEditorMode();
		}

		/// <summary>
		/// Removes and destroys the first spot whose name matches the dot id.
		/// </summary>
		public void removeSpotForDot(Dot dot)
		{
			string id = dot.myId.ToString();
			for (int i = 0; i < mySpotsForDots.size(); i++)
			{
				if (mySpotsForDots[i].name == id)
				{
					mySpotsForDots.removeByIndex(i).destroy();
					break;
				}
			}
		}

        /// <summary>
        /// Linear search by dot id. It returns null for dots without a spot, such as those hidden
        /// in the editor.
        /// </summary>
        public Spot getSpotForDot(Dot dot)
        {
			string id = dot.myId.ToString();
			for (int i = 0; i < mySpotsForDots.size(); i++)
			{
				if (mySpotsForDots[i].name == id)
				{
					return mySpotsForDots[i];
				}
			}
			return null;
        }

		/// <summary>
		/// A DotColor_&lt;dot data&gt; config entry overrides the frame with a custom color.
		/// Otherwise the frame comes from getSpotFrameForDot.
		/// </summary>
		public void updateSpotForDotColor(Dot dot)
		{
			Spot spot = getSpotForDot(dot);
			if (spot != null)
			{
                String customColor = LevelEditorConfig.getString("DotColor_" + dot.myData.String, string.Empty);
                if (string.IsNullOrEmpty(customColor))
                    spot.setFrame(getSpotFrameForDot(dot));
                else
                    spot.setCustomColor(customColor);
               
            }
		}

        /// <summary>
        /// Frame 4 for a global dot that has not been moved, frame 3 for every other dot.
        /// </summary>
        public int getSpotFrameForDot(Dot dot)
        {
            if (DotsComponent.isGlobalDot(dot) && !DotsComponent.isGlobalMovedDot(dot))
                 return 4;
            return 3;
        }

        /// <summary>
        /// Places the spot at the dot's position in the parent entity's local space.
        /// </summary>
        public void moveSpotToDotPosition(Entity entity, Dot dot)
        {
			Spot spot = getSpotForDot(dot);
            if (spot != null)
            {
                float x = dot.myPosition.x;
                float y = dot.myPosition.y;
                spot.transform.localPosition = new Vector3(x, y, dot.myPosition.z);
            }
        }

		/// <summary>
		/// Only mesh names containing cave use the entity's own scale. All others count as scale 1.
		/// </summary>
		private float getObjScaleX(MeshAnimator ma, TransformDataComponent objTDC)
        {
			if (ma.getName().String.IndexOf("cave") != -1)
				return objTDC.getScaleX();
			return 1;
        }

		private float getObjScaleY(MeshAnimator ma, TransformDataComponent objTDC)
        {
            if (ma.getName().String.IndexOf("cave") != -1)
                return objTDC.getScaleY();
            return 1;
        }

		/// <summary>
		/// Builds the visible marker for one dot. Dots not visible in the editor get none. The spot
		/// is parented to the entity at the dot's local position, named by dot id, and its z is set
		/// to 0. It can be dragged, which moves it only when the dot is unlocked, and clicked,
		/// which selects the dot.
		/// </summary>
		public void addSpotForDot(Entity entity, Dot dot, IDotEditor dotEditor)
		{
            if (!dot.myIsVisibleInEditor)
                return;

            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			float x = dot.myPosition.x;
			float y = dot.myPosition.y;
			Spot spot = BaseObject.createObject<Spot>(null);
			spot.setAlpha(0.75f);
			spot.setup(0.1f, true);

            String customColor = LevelEditorConfig.getString("DotColor_" + dot.myData.String, string.Empty);
            if (string.IsNullOrEmpty(customColor))
                spot.setFrame(getSpotFrameForDot(dot));
            else
                spot.setCustomColor(customColor);

            spot.name = dot.myId.ToString();
			EditorEntityUtils._editor_addSpotForDotAsChild(entity, spot);
			spot.transform.localPosition = new Vector3(x, y, dot.myPosition.z);
			spot.transform.SetZ( 0);

			spot.addCollider();
			spot.enableDD();
            spot.setDDListeners(null, delegate (Vector3 delta)
            {
				if (!isDotMovingLocked(dot))
				{
                    spot.transform.position = spot.transform.position + delta;
                }
				// The entity's collider is off while its dot is dragged, so the entity does not
				// react to the same drag. The stop delegate turns it back on.
				EditorEntityUtils._editor_enableCollider(entity, false);
				if (dotEditor != null)
				{
					dotEditor.showNearestSpot(spot.transform.position);
				}
            }, stopSpotDragDropDelegate(entity, dot, spot, mac));
            spot.myClickDelegate = delegate()
            {
                selectDot(dot);
            };
			mySpotsForDots.add(spot);

            // Dot data is compared by reference with the shared SystemStrings instances. Selector
            // dots get a select-area animation whose z sits 0.001 past the entity's mesh, with its
            // collider removed.
            if ((object)dot.myData == (object)SystemStrings.str_smallSelector || (object)dot.myData == (object)SystemStrings.str_bigSelector)
            {
				MeshAnimatorImpl ma = MeshAnimator.createFromResource((object)dot.myData == (object)SystemStrings.str_smallSelector ? SystemStrings.str_selectareaSmall : SystemStrings.str_selectarea, false) as MeshAnimatorImpl;
                ma.setSequence(ma.getDefaultSequence(), false);
				spot.addChild(ma.getBaseObject());

				ma.getBaseObject().transform.SetZ( mac.meshAnimator.getBaseObject().transform.position.z + 0.001f);
				ma.removeCollider();

				TransformDataComponent objTDC = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				LabelComponent labelComponent = entity.getComponent<LabelComponent>(LabelComponent.index);
                bool isSmall = (object)dot.myData == (object)SystemStrings.str_smallSelector;
				if (isSmall)
				{
					// Selector scale is the label's selector scale times the cave scale factor.
					// The small selector is further multiplied by the SmallSelectorScale
					// constants.
					float x0 = labelComponent.getSelectorScaleX() * getObjScaleX(mac.meshAnimator, objTDC);
					float y0 = labelComponent.getSelectorScaleY() * getObjScaleY(mac.meshAnimator, objTDC);
					ma.getBaseObject().transform.localScale = new Vector3(x0 * SystemConstants.SmallSelectorScaleX, y0 * SystemConstants.SmallSelectorScaleY, 1);
				}
				else
				{
					float x0 = labelComponent.getSelectorScaleX() * getObjScaleX(mac.meshAnimator, objTDC);
					float y0 = labelComponent.getSelectorScaleY() * getObjScaleY(mac.meshAnimator, objTDC);
					ma.getBaseObject().transform.localScale = new Vector3(x0, y0, 1);
				}
				// Keeps the selector sized when the label's scale changes. The assignment replaces
				// any earlier delegate on this label component.
				labelComponent.onSelectorScaleChangedDelegate = delegate()
				{
					float x0 = labelComponent.getSelectorScaleX() * getObjScaleX(mac.meshAnimator, objTDC);
					float y0 = labelComponent.getSelectorScaleY() * getObjScaleY(mac.meshAnimator, objTDC);
					if (labelComponent != null && ma != null && ma.getBaseObject() != null)
					{
						if (isSmall)
						{
							ma.getBaseObject().transform.localScale = new Vector3(x0 * SystemConstants.SmallSelectorScaleX, y0 * SystemConstants.SmallSelectorScaleY, 1);
						}
						else
						{
							ma.getBaseObject().transform.localScale = new Vector3(x0, y0, 1);
						}
					}
				};
			}
            else if ((object)dot.myData == (object)SystemStrings.str_spawn_item)
            {
                addObjectToSpot(entity, spot, SystemStrings.str_itemProduction, SystemStrings.str_spawn_item);
            }
            else if ((object)dot.myData == (object)SystemStrings.str_spawn_character)
            {
                addObjectToSpot(entity, spot, SystemStrings.str_ownerspawn, SystemStrings.str_spawn_character);
            }
        }

		public AutoArray<Spot> getSpotsForDots()
		{
			return mySpotsForDots;
		}

		/// <summary>
		/// Looks up the descriptor named "&lt;mesh name&gt;#&lt;current sequence&gt;", then the
		/// named feature and its createObject action. It continues only when that action targets
		/// dotName. The created entity is a preview parented to the spot.
		/// </summary>
		public void addObjectToSpot(Entity entity, Spot spot, Str featureName, Str dotName)
		{
			MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
    		Str objectname = Str.create(mac.meshAnimator.getName().String + "#" + mac.meshAnimator.getCurrentSequenceName());
            GameObjectDescriptor og = Core.gameObjectDescriptorManager.getGameObjectDescriptor(objectname);
			if (og != null)
			{
				FeatureBase fb = og.getFeature(featureName);
				if (fb != null)
				{
					CreateObjectAction coa = fb.getActionByType(SystemStrings.str_createObject) as CreateObjectAction;
					if (coa != null && (object)coa.getDot() == (object)dotName)
					{
						Entity newEntity = coa.createNewEntity(false);
						// With copy-flip, each axis on which the source entity is mirrored is
						// mirrored on the preview as well.
						if (coa.getCopyFlip())
						{
							TransformDataComponent newObjTDC = newEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
							TransformDataComponent objTDC = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
							if (objTDC.getScaleX() < 0) newObjTDC.setScaleX(-newObjTDC.getScaleX());
							if (objTDC.getScaleY() < 0) newObjTDC.setScaleY(-newObjTDC.getScaleY());
						}
						MeshAnimator newMac = newEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
						spot.addChild(newMac.getBaseObject());

                        Vector3 vector = Vector3.zero;
                        DotsComponent dc = newEntity.getComponent<DotsComponent>(DotsComponent.index);
                        if (dc != null)
                        {
                            Dot d = dc.getFirstDotByData(SystemStrings.str_pivot);
                            if (d != null)
                                vector = d.myPosition;
                        }
						// Offsets the preview by its negated pivot dot so that its pivot sits on
						// the spot. Without a pivot dot, the offset is zero.
						TransformDataComponent newObjTDC1 = newEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        newObjTDC1.setPosition(-vector.SetZ(-0.01f));

						newMac.removeCollider();
						// The preview entity is removed from the engine when its spot is
						// destroyed.
						spot.addDestroyHandler(new HookHandler(delegate()
						{
							Core.entityEngine.removeEntity(newEntity);
						}));
					}			
				}
			}
		}

		/// <summary>
		/// Ignored while an entity is being dragged. Only the matching spot stays active and the
		/// others are hidden. The fired event reaches the constructor's listener, which sets
		/// mySelectedDot and opens the properties panel.
		/// </summary>
		public void selectDot(Dot dot)
		{
			if (myDrapDropInProcess)
			{
				return;
			}
			string id = dot.myId.ToString();
			for (int i = 0; i < mySpotsForDots.size(); i++)
			{
				if (mySpotsForDots[i].name == id)
				{
					mySpotsForDots[i].setActive(true);
					Core.eventRouter.fireEvent(new DotSelectedEvent(dot));
				}
				else
				{
					mySpotsForDots[i].setActive(false);
				}
			}
		}

        /// <summary>
        /// The lock state is stored in the editor config under a key containing the dot id, with
        /// the last argument passed as true.
        /// </summary>
        public static void setLockDotMoving(Dot dot, bool isMovingLocked)
        {
            LevelEditorConfig.setBool("DotMovingLocked#id=" + dot.myId, isMovingLocked, true);
        }

        /// <summary>
        /// Defaults to locked when no entry exists, so a dot's spot does not move when dragged
        /// until the dot is unlocked.
        /// </summary>
        public static bool isDotMovingLocked(Dot dot)
        {
            return LevelEditorConfig.getBool("DotMovingLocked#id=" + dot.myId, true);
        }

        /// <summary>
        /// On drop, the entity's collider is turned back on. For an unlocked dot, the spot's local
        /// x and y are copied into the dot (z kept), DotMovedEvent is fired and the frame is reset.
        /// </summary>
        public VoidDelegate stopSpotDragDropDelegate(Entity entity, Dot dot, Spot spot, MeshAnimatorComponent mac)
        {
            return delegate ()
            {
                EditorEntityUtils._editor_enableCollider(entity);
                
                if (!isDotMovingLocked(dot))
                {
	                float x = spot.transform.localPosition.x;
	                float y = spot.transform.localPosition.y;
	                dot.myPosition = new Vector3(x, y, dot.myPosition.z);
	                Core.eventRouter.fireEvent(new DotMovedEvent(dot));
	                spot.setFrame(getSpotFrameForDot(dot));
                }
            };
        }

        /// <summary>
        /// Highlights the closest level spot with frame 3. An index of -1 means there is none.
        /// Earlier highlights stay until setOwnTypeToSpots resets them.
        /// </summary>
        public void showNearestSpot(Vector3 position)
        {
            EELevelObject lobj = LevelObject.getLevelObject() as EELevelObject;
            if (lobj != null)
            {
                int nearestSpot = lobj.findNearestSpotIndex(position);
                if (nearestSpot != -1)
                {
                    IAutoArrayRO<Entity> spots = lobj.getSpots();
                    SpotComponent spotComponent = spots[nearestSpot].getComponent<SpotComponent>(SpotComponent.index);
                    spotComponent.mySpot.setFrame(3);
                }
            }
        }
	}
}
