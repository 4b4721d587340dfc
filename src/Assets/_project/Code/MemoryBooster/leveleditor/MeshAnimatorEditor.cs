/*
 * Edits a composite mesh animation built from part animators, each wrapped in an entity, and also
 * places marker spots for dots. openToEdit has to run first, after mainWindow is set. It creates
 * the main entity, whose animator holds the parts and sequences. It registers one entity per
 * editable part in myEntities, myPartNames and myParts, and these three collections must be
 * changed together. Drag, arrow-key and delete actions change each part's TransformDataComponent.
 * updateCurrentKeyFrame writes those values into key frames of the current sequence, and it runs
 * when the active frame changes and before saving. saveObject writes the composite to a JSON text
 * file, registers it and reimports the animation.
 */
using System;
using System.Collections.Generic;
using ni.animation.mesh;
using ni.algo;
using ni.algo.collection;
using ni.algo.types;
using ni.animation;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.spots;
using ni.io.file;
using ni.leveleditor.meshanimator;
using ni.serialization;
using ni.ui;
using ni.ui.dragdrop;
using ni.utils.math;
using ni.utils.str;
using ni.async;
using ni.events;
using UnityEngine;
using Debug=UnityEngine.Debug;


namespace ni.leveleditor {
	/// <summary>
	/// Holds one editing session at a time. mainEntity and mainMeshAnimator are set together by
	/// createEntityByType and cleared together by clearEditor, and most public methods dereference
	/// them and the window without null checks.
	/// </summary>
	public class MeshAnimatorEditor : Destroyable, IDotEditor {
		/// <summary>
		/// Name given to the main entity in the part list. Part depths are computed from each
		/// part's distance to this entry's index.
		/// </summary>
		private static readonly Str str_MainPartName = Str.create("Main");
		/// <summary>
		/// Depth step between neighbouring entries of myPartNames, applied by updatePartsZ and
		/// getZForNewObject.
		/// </summary>
		private static readonly float zOffset = 0.0001f;

		/// <summary>
		/// Entity whose MeshAnimatorComponent holds mainMeshAnimator. It is non-null exactly while
		/// an object is open, which is what isEditing reports.
		/// </summary>
		private VersionedEntity mainEntity;
		private MeshAnimatorImpl mainMeshAnimator;
		private MeshAnimatorEditorWindow myMeshAnimatorEditorWindow;
		public Dot mySelectedDot;

		/// <summary>
		/// Spots created for dots. Each spot's name is its dot's myId as a string, and the lookups
		/// below match on that name.
		/// </summary>
		protected AutoArray<Spot> mySpotsForDots = new AutoArray<Spot>(8);
		//entity
		private List<VersionedEntity> myEntities = new List<VersionedEntity>();
		//all
		private string myCategory = "<No category>";
		/// <summary>
		/// Part entities currently selected. A drag moves every entry by the same delta, and Delete
		/// and the arrow keys act on each entry.
		/// </summary>
		private List<VersionedEntity> mySelectedObjects = new List<VersionedEntity>();
		//object edit mode
		private int myActiveFrameIndex = -1;

		/// <summary>
		/// Part names in layer order, including "Main". sortPartList orders it by descending z, and
		/// updatePartsZ rewrites z from this order.
		/// </summary>
		private List<Str> myPartNames = new List<Str>();
		/// <summary>
		/// Maps each name in myPartNames, including "Main", to its entity. setupKeyFrame,
		/// selectPart and getPart look entities up here by name.
		/// </summary>
		private HashMap<Str, VersionedEntity> myParts = new HashMap<Str, VersionedEntity>();

		/// <summary>
		/// Subscribes to mouse clicks so that a click on nothing, or with a button other than the
		/// left, clears the part selection. The click is ignored outside editor mode or while Alt
		/// or Control is held. The destroy handler unsubscribes the listener.
		/// </summary>
		public MeshAnimatorEditor(HookHandler destroyHandler = null) : base(destroyHandler) {
			IListenerHolder mouseClickListener = Core.eventRouter.registerListener<MouseClickEvent>((evt) => {
				if (!Core.EDITOR_MODE)
					return;
				if (Core.windowManager.isAnyAltPressed() || Core.windowManager.isAnyControlPressed())
					return;
				if (Core.windowManager.isRaycastHitsEmpty() || !evt.isLeftButtonClick) {
					// The window is refreshed only if something was selected, so clicks on empty
					// space with no selection cost nothing.
					unSelectEntities(mySelectedObjects.Count != 0);
				}
			}, false);

			this.addHandler(new HookHandler(() => {
				mouseClickListener.unlisten();
			}));
		}

		public MeshAnimatorImpl getMainMeshAnimator() {
			return mainMeshAnimator;
		}

		public MeshAnimatorEditorWindow mainWindow {
			get { return myMeshAnimatorEditorWindow; }
			set { myMeshAnimatorEditorWindow = value; }
		}

		/// <summary>
		/// True between openToEdit and clearEditor.
		/// </summary>
		public bool isEditing() {
			return mainEntity != null;
		}

		public int activeFrameIndex {
			get { return myActiveFrameIndex; }
			set { myActiveFrameIndex = value; }
		}

		/// <summary>
		/// Depth for a part about to be appended after all current names. Example: names [A, Main,
		/// B] give mainIndex 1, so the result is -0.0001 * (3 - 1) = -0.0002. This is one step
		/// beyond B's -0.0001 as updatePartsZ would set it.
		/// </summary>
		private float getZForNewObject() {
			var mainIndex = myPartNames.IndexOf(str_MainPartName);
			return -zOffset *(myPartNames.Count - mainIndex);
		}

		/// <summary>
		/// Rewrites each part's local z from its position in myPartNames while keeping x and y.
		/// Example: [A, B, Main, C] gives A 0.0002, B 0.0001, Main 0 and C -0.0001. Selection is
		/// cleared first.
		/// </summary>
		public void updatePartsZ() {
			unSelectEntities();
			var mainIndex = myPartNames.IndexOf(str_MainPartName);
			mainMeshAnimator.transform.localPosition = new Vector3(mainMeshAnimator.transform.localPosition.x,
				mainMeshAnimator.transform.localPosition.y, 0f);
			// Parts listed before Main get positive z that grows with distance from Main, walking
			// backwards from the entry just before it.
			for (var i = mainIndex - 1; i >= 0 ; i--) {
				var part = myParts[myPartNames[i]].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				var animator = part.meshAnimator;
				var localPosition = new Vector3(animator.transform.localPosition.x,
					animator.transform.localPosition.y, zOffset *((mainIndex - i)));
				animator.transform.localPosition = localPosition;
			}

			// Starts at Main itself, which gets -zOffset * 0 = 0. Later entries get increasingly
			// negative z.
			for (var i = mainIndex; i < myPartNames.Count; i++) {
				var part = myParts[myPartNames[i]].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				var animator = part.meshAnimator;
				var localPosition = new Vector3(animator.transform.localPosition.x,
					animator.transform.localPosition.y, -zOffset *(i - mainIndex));
				animator.transform.localPosition = localPosition;
			}
		}

		/// <summary>
		/// Orders part names by descending local z, so the highest z comes first. Values that
		/// NIMathUtils.equal treats as equal compare as 0, and List.Sort does not keep their
		/// previous relative order.
		/// </summary>
		public void sortPartList() {
			myPartNames.Sort((x, y) =>{
				var entity1 = myParts[x];
				var entity2 = myParts[y];
				var component1 = entity1.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				var component2 = entity2.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				var animator1 = component1.meshAnimator;
				var animator2 = component2.meshAnimator;
				if (NIMathUtils.equal(animator1.transform.localPosition.z, animator2.transform.localPosition.z)) {
					return 0;
				}

				if (animator1.transform.localPosition.z > animator2.transform.localPosition.z) {
					return -1;
				}
				return 1;
			});
		}

		/// <summary>
		/// Builds a new key frame from the part's current state. It defaults to frame 0.
		/// </summary>
		private KeyFrame createKeyFrameForAnimator(Str partName, MeshAnimator part, int targetFrameIndex = 0) {
			var keyFrame = new KeyFrame();
			return setupKeyFrame(keyFrame, partName, part, targetFrameIndex);
		}

		/// <summary>
		/// Fills keyFrame from the part's current state. Transform values come from the
		/// TransformDataComponent of the entity registered in myParts under partName. Colour values
		/// come from the animator. Saturation and brightness are multiplied by 100, so an HSBA y of
		/// 0.35 is stored as 35. Hue and alpha are stored unscaled.
		/// </summary>
		private KeyFrame setupKeyFrame(KeyFrame keyFrame, Str partName, MeshAnimator part, int targetFrameIndex = 0) {
			keyFrame.myPartName = partName;
			keyFrame.myFrame = targetFrameIndex;
			keyFrame.mySequence = part.getCurrentSequenceName();
			keyFrame.myCamera = part.getCameraIndex();
			keyFrame.myPart = part;

			var entity = myParts[partName];
			var td = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			keyFrame.addTweenParameters(new KeyParameter.X(td.x));
			keyFrame.addTweenParameters(new KeyParameter.Y(td.y));
			keyFrame.addTweenParameters(new KeyParameter.Z(td.z));
			keyFrame.addTweenParameters(new KeyParameter.ScaleX(td.getScaleX()));
			keyFrame.addTweenParameters(new KeyParameter.ScaleY(td.getScaleY()));
			keyFrame.addTweenParameters(new KeyParameter.Angle(td.getXYAngle()));
			keyFrame.addTweenParameters(new KeyParameter.XZAngle(td.getXZAngle()));
			var hsba = part.getHSBA();
			keyFrame.addTweenParameters(new KeyParameter.Hue(hsba.x));
			keyFrame.addTweenParameters(new KeyParameter.Saturation(hsba.y * 100f));
			keyFrame.addTweenParameters(new KeyParameter.Brightness(hsba.z * 100f));
			keyFrame.addTweenParameters(new KeyParameter.Alpha(hsba.w));
			var rgbt = part.getRGBT();
			keyFrame.addTweenParameters(new KeyParameter.RedTint(rgbt.x));
			keyFrame.addTweenParameters(new KeyParameter.GreenTint(rgbt.y));
			keyFrame.addTweenParameters(new KeyParameter.BlueTint(rgbt.z));
			keyFrame.addTweenParameters(new KeyParameter.Tint(rgbt.w));
			// Replaces any existing command array, so rewriting a key frame in place drops its
			// earlier commands. The new commands record only play or stop state and visibility.
			keyFrame.myCommands = new AutoArray<KeyFrameCommand>(8);
			if (part.isPlaying()) {
				keyFrame.myCommands.add(new PlayCommand());
			} else {
				keyFrame.myCommands.add(new StopCommand());
			}
			if (part.Visible) {
				keyFrame.myCommands.add(new VisibleCommand(true));
			} else {
				keyFrame.myCommands.add(new VisibleCommand(false));
			}

			return keyFrame;
		}

		/// <summary>
		/// Adds a new part created from resource type. Nothing is created and null is returned
		/// unless an object is open. The name is made unique against the main animator's parts: if
		/// "Leg" is taken, the loop tries "Leg0", then "Leg1", and so on. The new entity is put in
		/// edit mode and appended to all three part collections.
		/// </summary>
		public Entity addObject(Str type, Str partName, bool onMouse=true) {
			if (mainEntity != null) {
				var vEntity = createEmptyEntity();
				var tdc = vEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				tdc.AutoUpdate = true;
				var animatorComponent = vEntity.addComponentAndReturn<MeshAnimatorComponent>(
					Core.entityEngine.createComponent<MeshAnimatorComponent>());
				animatorComponent.AutoUpdate = false;
				animatorComponent.meshAnimator = MeshAnimator.createFromResource(type, true);
				var animator = (MeshAnimatorImpl)animatorComponent.meshAnimator;
				var transformComponent = vEntity.getComponent<TransformComponent>(TransformComponent.index);
				transformComponent.myTransform = animator.transform;
				Core.entityEngine.addEntity(vEntity);

				animator.addCollider();
				animator.setSequence(animator.getDefaultSequence(), false);

				var newName = partName.String;
				var i = 0;
				// Each candidate appends a counter to the original name, not to the previous
				// candidate.
				while (mainMeshAnimator.getPart(Str.create(newName)) != null) {
					newName = partName.String + (i++);
				}
				partName = Str.create(newName);
				var nameComponent = vEntity.getComponent<NameComponent>(NameComponent.index);
				nameComponent.setName(vEntity, partName);

				var clear = Vector3.zero;
				// With onMouse, the screen mouse point is converted to world x and y through the
				// main camera, and z becomes the next layer depth in front. Otherwise the part
				// starts at the origin.
				if (onMouse) {
					var mp = Core.windowManager.getMousePoint();
					mp = Core.mainCamera.ScreenToWorldPoint(mp);
					clear = new Vector3(mp.x, mp.y, getZForNewObject());
				}
				tdc.setPosition(clear);
				mainMeshAnimator.addPart(partName, animator, Vector3.zero, true);
				setEditMode(vEntity);

				myEntities.Add(vEntity);
				myPartNames.Add(partName);
				myParts.Add(partName, vEntity);

				return vEntity;
			}
			return null;
		}

		/// <summary>
		/// Adds keyFrame to sequence. A sequence with camera slots gets a key frame in every
		/// non-null slot. The first slot receives keyFrame itself, and each later slot receives a
		/// fresh key frame rebuilt from the part's current state at the same frame, so no two slots
		/// share one object. A plain sequence appends to myKeyFrames, creating that array on first
		/// use.
		/// </summary>
		public void addKeyFrameToSequence(KeyFrame keyFrame, Sequence sequence) {
			if (sequence.myCameras != null) {
				var first = true;
				for (var j = 0; j < sequence.myCameras.size(); j++) {
					var camera = sequence.myCameras[j];
					if (camera == null)
						continue;
					addKeyFrameToSequence(first ? keyFrame : createKeyFrameForAnimator(keyFrame.myPartName, keyFrame.myPart, keyFrame.myFrame),
						camera);
					first = false;
				}
			} else {
				if (sequence.myKeyFrames == null) {
					sequence.myKeyFrames = new AutoArray<KeyFrame>(8);
				}
				sequence.myKeyFrames.add(keyFrame);
			}
		}

		/// <summary>
		/// Adds a key frame for one part at frameIndex to every sequence listed in the sequence
		/// window. A sequence with cameras gets one per non-null camera slot. useMainSequence
		/// stamps each key frame with the sequence's item text and the slot index. checkVisibility
		/// replaces the first VisibleCommand with one taken from the item's checkbox, and an
		/// unchecked box also hides the part right away.
		/// </summary>
		public void addPartKeyFrameToAllSequences(Str partName, MeshAnimator part, int frameIndex, bool checkVisibility=false, bool useMainSequence=false) {
			var sequenceItems = myMeshAnimatorEditorWindow.getSequenceWindow().getSequenceItems();
			for (int i = 0; i < sequenceItems.Count; i++) {
				var sequenceItem = sequenceItems[i];
				var sequence = mainMeshAnimator.getSequence(sequenceItem.getItemText());
				if (sequence.myCameras != null) {
					for (var j = 0; j < sequence.myCameras.size(); j++) {
						if (sequence.myCameras[j] == null)
							continue;
						var keyFrame = createKeyFrameForAnimator(partName, part, frameIndex);
						if (useMainSequence) {
							keyFrame.mySequence = sequenceItem.getItemText();
							keyFrame.myCamera = j;
						}
						// The key frame is added before its commands are edited below. This works
						// because the same object is stored, so later edits still reach the
						// sequence.
						addKeyFrameToSequence(keyFrame, sequence.myCameras[j]);
						if (checkVisibility) {
							for (var k = 0; k < keyFrame.myCommands.size(); k++) {
								// Matches the exact type only and removes just the first
								// VisibleCommand found, before the checkbox state is appended.
								if (keyFrame.myCommands[k].GetType() == typeof(VisibleCommand)) {
									keyFrame.myCommands.removeByIndex(k);
									break;
								}
							}
							// Assumes the sequence item's child at index j belongs to camera slot
							// j.
							if (((SequenceItem) sequenceItem.getChildren()[j]).isSelectChecked) {
								keyFrame.myCommands.add(new VisibleCommand(true));
							} else {
								part.Visible = false;
								keyFrame.myCommands.add(new VisibleCommand(false));
							}
						}
					}
				} else {
					var keyFrame = createKeyFrameForAnimator(partName, part, frameIndex);
					addKeyFrameToSequence(keyFrame, sequence);
					if (checkVisibility) {
						for (var k = 0; k < keyFrame.myCommands.size(); k++) {
							if (keyFrame.myCommands[k].GetType() == typeof(VisibleCommand)) {
								keyFrame.myCommands.removeByIndex(k);
								break;
							}
						}
						if (sequenceItem.isSelectChecked) {
							keyFrame.myCommands.add(new VisibleCommand(true));
						} else {
							part.Visible = false;
							keyFrame.myCommands.add(new VisibleCommand(false));
						}
					}
				}
			}
		}

		/// <summary>
		/// Appends a new key frame at currentFrame for every part of the main animator to its
		/// current sequence. Existing key frames at that frame are not replaced here.
		/// </summary>
		public void setKeyFrame(int currentFrame) {
			if (mainMeshAnimator == null)
				return;
			var partNames = mainMeshAnimator.getParts();
			for (var i = 0; i < partNames.Count; i++) {
				var partName = partNames[i].mySequenceName;
				var part = partNames[i].mySequencePart;
				var keyFrame = createKeyFrameForAnimator(partName, part, currentFrame);
				addKeyFrameToSequence(keyFrame, mainMeshAnimator.getCurrentSequence());
			}
		}

		/// <summary>
		/// Turns on the entity's collider and installs its editor interaction delegates. Every
		/// delegate except the last does nothing unless the main animator is paused. Moving parts
		/// additionally requires the active frame to be a key frame.
		/// </summary>
		private void setEditMode(VersionedEntity entity) {
			EditorEntityUtils._editor_enableCollider(entity, true);
			EditorEntityUtils._editor_setDelegates(entity,
				() => {
					if (myMeshAnimatorEditorWindow != null) {
						if (mainMeshAnimator.Pause) {
							if (Core.windowManager.isAnyShiftPressed()) {
								// With Shift held, a click toggles this entity in the selection.
								// Without Shift, the selection is replaced by this entity alone.
								if (mySelectedObjects.IndexOf(entity) == -1) {
									selectEntity(entity);
								} else {
									unSelectEntity(entity);
								}
							} else {
								unSelectEntities(false);
								selectEntity(entity);
							}
						}
					}
				},
				() => {
					if (mainMeshAnimator.Pause) {
						if (isCurrentFrameisKeyFrame()) {
							if (mySelectedObjects.IndexOf(entity) == -1) {
								selectEntity(entity);
								var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
								tdc.AutoUpdate = true;
							} else {
								reSelectEntity(entity);
								var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
								tdc.AutoUpdate = true;
							}
							// Colliders of unselected parts are disabled during the interaction so
							// that they do not catch pointer hits. The final delegate turns them
							// all back on.
							for (var index = 0; index < myEntities.Count; ++index) {
								var e = myEntities[index];
								if (!mySelectedObjects.Contains(e)) {
									EditorEntityUtils._editor_enableCollider(e, false);
								}
							}
						}
					}
				},
				(delta)=> {
					if (mainMeshAnimator.Pause) {
						if (isCurrentFrameisKeyFrame()) {
							for (var index = 0; index < mySelectedObjects.Count; ++index) {
								var e = mySelectedObjects[index];
								var tdc = e.getComponent<TransformDataComponent>(TransformDataComponent.index);
								// Every selected part receives the same delta, so a
								// multi-selection moves as a group. The property panel is
								// refreshed once per moved entity.
								tdc.x += delta.x;
								tdc.y += delta.y;
								myMeshAnimatorEditorWindow.updateTransformProperty();
							}
						}
					}
				},
				() => {
					// Re-enables every part's collider and turns off AutoUpdate on this delegate's
					// own entity once per loop pass.
					for (var index = 0; index < myEntities.Count; ++index) {
						var e = myEntities[index];
						EditorEntityUtils._editor_enableCollider(e, true);
						var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
						tdc.AutoUpdate = false;
					}
				},
				() => {
				},
				() => {
				});
		}

		/// <summary>
		/// Writes the current pose of all parts into key frames at the active frame. It does
		/// nothing unless that frame is a key frame. For each part, it rewrites in place the key
		/// frames found at that frame, or appends a new key frame if none exist.
		/// </summary>
		public void updateCurrentKeyFrame() {
			if (!isCurrentFrameisKeyFrame()) {
				return;
			}

			// Copies transforms into the data components first, so the key frames capture the pose
			// as it is now.
			updateTDCForAllEntities();

			var partNames = mainMeshAnimator.getParts();
			mainMeshAnimator.getCameraIndex();
			var sequence = mainMeshAnimator.getCurrentSequence();
			var cachedKeyFrameArray = new AutoArray<KeyFrame>(8);
			if (sequence.myCameras != null) {
				var cameraIndex = mainMeshAnimator.getCameraIndex();
				// Uses the current camera's slot when it exists. If that slot is null, the parent
				// sequence itself receives the key frames.
				if (sequence.myCameras[cameraIndex] != null) {
					sequence = sequence.myCameras[cameraIndex];
				}
			}
			KeyFrame keyFrame = null;
			for (var i = 0; i < partNames.Count; i++) {
				var partName = partNames[i].mySequenceName;
				var part = partNames[i].mySequencePart;
				sequence.loadKeyFrames(activeFrameIndex, part, cachedKeyFrameArray);
				if (cachedKeyFrameArray.isEmpty()) {
					keyFrame = createKeyFrameForAnimator(partName, part, activeFrameIndex);
					if (sequence.myKeyFrames == null) {
						sequence.myKeyFrames = new AutoArray<KeyFrame>(8);
					}
					sequence.myKeyFrames.add(keyFrame);
				} else {
					for (var j = 0; j < cachedKeyFrameArray.size(); j++) {
						keyFrame = cachedKeyFrameArray[j];
						// Tween parameters are cleared before setupKeyFrame adds them again.
						// Without this, each save would keep adding to the old values.
						keyFrame.clearTweenParameters();
						setupKeyFrame(keyFrame, partName, part, activeFrameIndex);
					}
				}
				// Runs once per part. The cache is then cleared so that the next part's lookup
				// starts empty.
				mainMeshAnimator._resetKeyFrames(sequence);
				cachedKeyFrameArray.clear();
			}
		}

		public bool isCurrentFrameisKeyFrame() {
			if (activeFrameIndex == -1)
				return false;
			return myMeshAnimatorEditorWindow.isKeyFrame(activeFrameIndex);
		}

		/// <summary>
		/// Clears the selection without refreshing, then selects the entity with a refresh, so the
		/// window updates only once.
		/// </summary>
		public void reSelectEntity(VersionedEntity entity) {
			unSelectEntities(false);
			selectEntity(entity);
		}

		/// <summary>
		/// Adds the entity to the selection and copies its animator's local position, z rotation
		/// (as the XY angle), y rotation (as the XZ angle) and local x and y scale into its data
		/// component. The list does not reject duplicates, which is why the callers check IndexOf
		/// first.
		/// </summary>
		public void selectEntity(VersionedEntity entity, bool callOnSelectionChange = true) {
			mySelectedObjects.Add(entity);
			EditorEntityUtils._editor_setSelected(entity, true, this);
			
			var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

			tdc.setPosition(meshAnimatorComponent.meshAnimator.transform.localPosition);
			var lossyScale = meshAnimatorComponent.meshAnimator.transform.localScale;
			tdc.setXYAngle(TransformDataComponent.normalizeAngle(meshAnimatorComponent.meshAnimator.transform.localEulerAngles.z));
			tdc.setXZAngle(TransformDataComponent.normalizeAngle(meshAnimatorComponent.meshAnimator.transform.localEulerAngles.y));
			tdc.setScale(lossyScale.x, lossyScale.y);
			if (callOnSelectionChange)
				onSelectionChange();
		}

		public void onSelectionChange() {
			myMeshAnimatorEditorWindow.setupAdditionalWindow();
		}

		/// <summary>
		/// Returns the selected part only when exactly one is selected. With zero or several
		/// selected, it falls back to the main entity, which is null when nothing is open.
		/// </summary>
		public Entity getSelectedEntity() {
			if (mySelectedObjects.Count == 1) {
				return mySelectedObjects[0];
			}
			return mainEntity;
		}

		/// <summary>
		/// Removes one entity from the selection and stops its data component from auto-updating.
		/// </summary>
		public void unSelectEntity(VersionedEntity entity, bool callOnSelectionChange = true) {
			EditorEntityUtils._editor_setSelected(entity, false, this);
			mySelectedObjects.Remove(entity);
			var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			tdc.AutoUpdate = false;
			if (callOnSelectionChange)
				onSelectionChange();
		}

		/// <summary>
		/// Turns off AutoUpdate on every selected entity and on every part entity. The main entity
		/// is not in myEntities, so its component is left alone.
		/// </summary>
		public void unSelectEntities(bool callOnSelectionChange = true) {
			for (var index = 0; index < mySelectedObjects.Count; ++index) {
				var e = mySelectedObjects[index];
				EditorEntityUtils._editor_setSelected(e, false, this);
				var tdc = e.getComponent<TransformDataComponent>(TransformDataComponent.index);
				tdc.AutoUpdate = false;
			}
			mySelectedObjects.Clear();
			for (var index = 0; index < myEntities.Count; ++index) {
				var e = myEntities[index];
				var tdc = e.getComponent<TransformDataComponent>(TransformDataComponent.index);
				tdc.AutoUpdate = false;
			}
			if (callOnSelectionChange)
				onSelectionChange();
		}

		/// <summary>
		/// Moves only x and y of the main entity. It does nothing when no object is open.
		/// </summary>
		public void setParentPosition(Vector3 point) {
			if (mainEntity != null) {
				var tdc = mainEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				tdc.x = point.x;
				tdc.y = point.y;
			}
		}

		/// <summary>
		/// Opens objectName for editing, after discarding any previous session. With no JSON found,
		/// it starts an empty composite. A non-composite object is wrapped as the single part of a
		/// new composite whose sequences copy its sequence names. A composite is loaded, and each
		/// of its independent parts gets an entity. All three paths end paused on frame 0, with
		/// parts sorted by z, evenly re-layered and listed.
		/// </summary>
		public void openToEdit(Str objectName) {
			if (isEditing()) {
				clearEditor();
				myMeshAnimatorEditorWindow.getSequenceWindow().clearSequenceList();
			}
			var meshAnimator = MeshAnimator.getJson(objectName);
			if (meshAnimator == null) {
				Debug.LogError("create empty object with name: " + objectName);
				// "_sys_" serves as the base resource for the new empty composite, and the same
				// resource is used for the wrapping path below.
				mainEntity = createEntityByType(Str.create("_sys_"));
				var nameComponent = mainEntity.getComponent<NameComponent>(NameComponent.index);
				nameComponent.setName(mainEntity, str_MainPartName);
				myPartNames.Add(str_MainPartName);
				myParts.Add(str_MainPartName, mainEntity);
			} else {
				if (meshAnimator.getBool("composite", false) == false) {
					Debug.LogError("create empty object with name: " + objectName +
						" and add as part object with name: " + objectName);
					
					mainEntity = createEntityByType(Str.create("_sys_"));
					myCategory = MeshAnimator.getCategory(objectName);
					var mainNameComponent = mainEntity.getComponent<NameComponent>(NameComponent.index);
					mainNameComponent.setName(mainEntity, str_MainPartName);
					myPartNames.Add(str_MainPartName);
					myParts.Add(str_MainPartName, mainEntity);
					setEditMode(mainEntity);
					// Wraps the original as a part placed at the origin. objectName is used both
					// as resource type and as requested part name.
					var dummyEntity = addObject(objectName, objectName, false);
					var animatorComponent = dummyEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
					animatorComponent.AutoUpdate = false;
					var tdComponent = dummyEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
					tdComponent.AutoUpdate = false;
					var meshAnimatorImpl = animatorComponent.meshAnimator;
					meshAnimatorImpl.setSequence(meshAnimatorImpl.getDefaultSequence(), false);
					// Drops the str_idle0 sequence from the new composite before the part's own
					// sequences are copied in.
					mainMeshAnimator._sys_removeSequence(SystemStrings.str_idle0);

					// Each sequence of the wrapped part gets a same-named stub in the composite. A
					// stub has one empty frame and records the source frame count in
					// myFramesCountForComposite. For example, a 12-frame "walk" becomes a 1-frame
					// stub with count 12. Camera sequences are copied slot by slot at 30 fps.
					var sequenceNames = meshAnimatorImpl.getSequences();
					for (var i = 0; i < sequenceNames.size(); i++) {
						var sequenceName = sequenceNames[i];
						var sequence = meshAnimatorImpl.getSequence(sequenceName);
						if (sequence.myCameras != null) {
							var camerasSequence = new Sequence();
							camerasSequence.myCameras = new AutoArray<Sequence>(8);
							for (var j = 0; j < sequence.myCameras.size(); j++) {
								var camera = sequence.myCameras[j];
								if (camera == null)
									continue;
								// Null camera slots are skipped and stay null in the stub.
								camerasSequence.myCameras[j] = new Sequence();
								camerasSequence.myCameras[j].myFPS = 30;
								camerasSequence.myCameras[j].myFrames = new Frame[1];
								var frame0 = new Frame();
								camerasSequence.myCameras[j].myFrames[0] = frame0;
								if (camera.myFrames != null) {
									camerasSequence.myCameras[j].myFramesCountForComposite = camera.myFrames.Length;
								}
							}
							mainMeshAnimator._sys_addSequence(sequenceName, camerasSequence);
						} else {
							var seq = new Sequence();
							seq.myFrames = new Frame[1];
							var frame0 = new Frame();
							seq.myFrames[0] = frame0;
							if (sequence.myFrames != null) {
								seq.myFramesCountForComposite = sequence.myFrames.Length;
							}
							mainMeshAnimator._sys_addSequence(sequenceName, seq);
						}
					}
					mainMeshAnimator.setSequence(mainMeshAnimator.getDefaultSequence(), false);
				} else {
					Debug.LogError("open composite object with name: " + objectName);
					mainEntity = createEntityByType(objectName);
					myCategory = MeshAnimator.getCategory(objectName);
					var mainNameComponent = mainEntity.getComponent<NameComponent>(NameComponent.index);
					mainNameComponent.setName(mainEntity, str_MainPartName);
					myPartNames.Add(str_MainPartName);
					myParts.Add(str_MainPartName, mainEntity);
					var mainParts = mainMeshAnimator.getParts();
					for (var index = 0; index < mainParts.Count; ++index) {
						var part = mainParts[index];
						// Only independent parts become editable entities. Saving also skips the
						// others.
						if (!part.myIndependent) {
							continue;
						}
						var vEntity = createEmptyEntity();
						var animatorComponent = vEntity.addComponentAndReturn<MeshAnimatorComponent>(Core.entityEngine.createComponent<MeshAnimatorComponent>());
						animatorComponent.AutoUpdate = false;
						animatorComponent.meshAnimator = part.mySequencePart;
						var nameComponent = vEntity.getComponent<NameComponent>(NameComponent.index);
						nameComponent.setName(vEntity, part.mySequenceName);
						var transformComponent = vEntity.getComponent<TransformComponent>(TransformComponent.index);
						transformComponent.myTransform = part.mySequencePart.transform;

						// The data component starts from the part's current local pose, as
						// selectEntity does, so the first edit does not jump.
						var tdc = vEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
						tdc.setPosition(part.mySequencePart.transform.localPosition);
						var lossyScale = part.mySequencePart.transform.localScale;
						tdc.setXYAngle(TransformDataComponent.normalizeAngle(part.mySequencePart.transform.localEulerAngles.z));
						tdc.setXZAngle(TransformDataComponent.normalizeAngle(part.mySequencePart.transform.localEulerAngles.y));
						tdc.setScale(lossyScale.x, lossyScale.y);
						tdc.AutoUpdate = false;
						Core.entityEngine.addEntity(vEntity);

						myEntities.Add(vEntity);
						myPartNames.Add(part.mySequenceName);
						myParts.Add(part.mySequenceName, vEntity);
						setEditMode(vEntity);
					}
				}
			}
			myMeshAnimatorEditorWindow.setCurrentObjectName(objectName.String);
			var mainTdc = mainEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			mainTdc.x = 0f;
			mainTdc.y = 0f;
			myMeshAnimatorEditorWindow.getCanvas().addChild(mainMeshAnimator.getBaseObject());
			myMeshAnimatorEditorWindow.getSequenceWindow().setupSequenceList();
			
			// Only the wrapping path seeds key frames. Every part except Main gets frame-0 key
			// frames in all sequences, labelled with objectName, the name requested from addObject
			// above, and with each sequence's name and camera index.
			if (meshAnimator != null && meshAnimator.getBool("composite", false) == false) {
				for (var i = 0; i < myPartNames.Count; i++) {
					if (myPartNames[i] == str_MainPartName)
						continue;
					addPartKeyFrameToAllSequences(objectName, mainMeshAnimator.getPart(myPartNames[i]),
						0, false, true);
				}
			}
			myMeshAnimatorEditorWindow.resetTimelinePanel();
			myMeshAnimatorEditorWindow.setObjectsMode(false);
			// Pausing on frame 0 with activeFrameIndex 0 is what lets the drag delegates and
			// updateCurrentKeyFrame act straight away.
			mainMeshAnimator.Pause = true;
			mainMeshAnimator.setFrame(0);
			activeFrameIndex = 0;
			// Sorting by the loaded z values must happen before updatePartsZ, which then spaces
			// the parts evenly in that order.
			sortPartList();
			updatePartsZ();
			myMeshAnimatorEditorWindow.getLayersWindow().setupLayerPartList();
			onSelectionChange();
		}

		/// <summary>
		/// Creates an entity with the base components every part needs. It does not add a
		/// MeshAnimatorComponent and does not register the entity with the engine; callers do both.
		/// </summary>
		private VersionedEntity createEmptyEntity() {
			var vEntity = Core.entityEngine.createEntity();
			vEntity.addComponent(Core.entityEngine.createComponent<NameComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<TagsComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<LabelComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<LayerComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<TransformDataComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<TransformComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<BlackboardComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<TimeManagerComponent>());
			vEntity.addComponent(Core.entityEngine.createComponent<TweenComponent>());
			return (VersionedEntity)vEntity;
		}

		/// <summary>
		/// Destroys every part's base object and removes its entity, empties all part and selection
		/// collections, then removes the main entity and destroys the main animator. It does not
		/// refresh the window.
		/// </summary>
		private void clearEditor() {
			//animators
			for (int i = 0; i < myEntities.Count; i++) {
				var entity = myEntities[i];
				var animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				if (animatorComponent.meshAnimator.getBaseObject() != null) {
					animatorComponent.meshAnimator.getBaseObject().destroy();
				}
				Core.entityEngine.removeEntity(entity);
			}
			mySelectedObjects.Clear();
			myEntities.Clear();
			myPartNames.Clear();
			myParts.Clear();

			if (mainEntity != null) {
				Core.entityEngine.removeEntity(mainEntity);
				mainEntity = null;
			}

			if (mainMeshAnimator != null) {
				mainMeshAnimator.getBaseObject().destroy();
				mainMeshAnimator = null;
			}
		}

		/// <summary>
		/// Creates the main entity, and as a side effect replaces mainMeshAnimator with a new
		/// composite animator loaded from type and set to its default sequence.
		/// </summary>
		private VersionedEntity createEntityByType(Str type) {
			var vEntity = createEmptyEntity();
			var animatorComponent = vEntity.addComponentAndReturn<MeshAnimatorComponent>(Core.entityEngine.createComponent<MeshAnimatorComponent>());
			animatorComponent.meshAnimator = MeshAnimator.createFromResource(type, true);
			mainMeshAnimator = (MeshAnimatorImpl)animatorComponent.meshAnimator;
			mainMeshAnimator._sys_setComposite(true);
			mainMeshAnimator.setSequence(mainMeshAnimator.getDefaultSequence(), false);
			var transformComponent = vEntity.getComponent<TransformComponent>(TransformComponent.index);
			transformComponent.myTransform = mainMeshAnimator.transform;
			Core.entityEngine.addEntity(vEntity);
			return vEntity;
		}

		/// <summary>
		/// For example, "Hero" maps to Assets/Resources/Common/Animation/custom/HeroMA.txt.
		/// System.IO resolves this relative path against the process working directory.
		/// </summary>
		public static string getFilePath(string objectName) {
			return "Assets/Resources/Common/Animation/custom/" + objectName + "MA.txt";
		}

		/// <summary>
		/// Appends one JSON entry per leaf sequence. Camera slots are written recursively as
		/// "name/index", such as "walk/2", and a null slot is skipped but still uses up its index.
		/// Every entry gets fps 30 and one placeholder frame. compositeFrameCount is written only
		/// when positive, and keyframes only when any exist.
		/// </summary>
		private void serializeSequence(JsonSerializer.Array sequencesJson, Sequence sequence, string seqName) {
			if (sequence == null)
				return;
			if (sequence.myCameras != null) {
				for (var i = 0; i < sequence.myCameras.size(); i++) {
					serializeSequence(sequencesJson, sequence.myCameras[i], seqName + "/" + i);
				}
				return;
			}
			var seqJson = sequencesJson.addItem();
			seqJson.add("name", seqName);
			seqJson.add("fps", 30);
			if (sequence.myFramesCountForComposite > 0) {
				seqJson.add("compositeFrameCount", sequence.myFramesCountForComposite);
			}
			var frames = seqJson.addArray("frames", null);
			addFrame(frames);
			if (sequence.myKeyFrames != null && sequence.myKeyFrames.size() > 0) {
				var keyFrames = seqJson.addArray("keyframes", null);
				for (int i = 0; i < sequence.myKeyFrames.size(); i++) {
					var frameJson = keyFrames.addItem();
					sequence.myKeyFrames[i].serialize(frameJson);
				}
			}
		}

		/// <summary>
		/// Commits the active frame's edits, then writes the open composite as a single-object JSON
		/// file, replacing any existing file. Only independent parts are listed, with their
		/// commands. "base" is added when a part's animator is named objectName, which is what
		/// happens after wrapping a non-composite object.
		/// </summary>
		public void saveObject(string objectName) {
			updateCurrentKeyFrame();
			if (mainEntity == null)
				return;

			var meshAnimatorJson = new JsonSerializer();
			meshAnimatorJson.add("atlas", string.Empty);
			meshAnimatorJson.add("ver", "1.0");
			meshAnimatorJson.add("format", "meshAnimator");

			var objects = meshAnimatorJson.addArray("objects", null);
			var objJson = objects.addItem();
			objJson.add("name", objectName);
			objJson.add("t", myCategory);
			objJson.add("composite", true);

			var sequences = objJson.addArray("sequences", null);
			var sequenceNames = mainMeshAnimator.getSequences();
			for (int seqIndex = 0; seqIndex < sequenceNames.size(); seqIndex++) {
				var sequenceName = sequenceNames[seqIndex];
				var sequence = mainMeshAnimator.getSequence(sequenceName);
				serializeSequence(sequences, sequence, sequenceName.String);
			}

			var parts = objJson.addArray("parts", null);
			var mainParts = mainMeshAnimator.getParts();
			for (var index = 0; index < mainParts.Count; ++index) {
				var part = mainParts[index];
				if (part.mySequencePart.getName().String == objectName) {
					objJson.add("base", objectName);
				}
				if (!part.myIndependent) {
					continue;
				}
				var partJson = parts.addItem();
				partJson.add("type", "MA");
				partJson.add("partName", part.mySequenceName);
				partJson.add("name", part.mySequencePart.getName());
				var commands = part.mySequencePart.myCommands;
				if (commands != null && commands.size() > 0) {
					var commandsJson = partJson.addArray("commands",null);
					for (int i = 0; i < commands.size(); i++) {
						var commandJson = commandsJson.addItem();
						commands[i].serialize(commandJson);
					}
				}
			}
			var path = getFilePath(objectName);
			// An existing file is logged and deleted, so saving always overwrites.
			if (System.IO.File.Exists(path)) {
				Debug.LogError("file " + path + " already exists");
				System.IO.File.Delete(path);
			}
			var file = new TextFile(path);
			file.write(meshAnimatorJson.serialize());
			// These keys are added after the text was written, so they appear in the registered
			// object but not in the file.
			objJson.add("ver", "1.0");
			objJson.add("format", "meshAnimator");
			objJson.add("category", 
				objJson.getString("t", string.Empty));
			MeshAnimator.registerNewObject(objJson);
			AnimatorImporter.importAnimation(false);
		}

		/// <summary>
		/// Writes the same fixed frame values for every saved sequence.
		/// </summary>
		private void addFrame(JsonSerializer.Array frames) {
			var frame = frames.addItem();
			frame.add("px", 0.5f);
			frame.add("py", 0.5f);
			frame.add("w", 1f);
			frame.add("h", 1f);
			frame.add("u", 0);
			frame.add("v", 0);
			frame.add("cu", 1);
			frame.add("cv", 1);
		}

		/// <summary>
		/// The order matters: the selection and session are cleared before editor mode is switched
		/// off and the previous level or window is loaded. destroy runs last, and it also removes
		/// the click listener.
		/// </summary>
		public void closeEditor() {
			log.info("Close MeshAnimator Editor");
			unSelectEntities(false);
			clearEditor();
			CheatManager.clearMeshAnimatorEditor();
			Core.EDITOR_MODE = false;
			Core.levelManager.loadLevelOrWindow(Core.levelManager.getPreviousStatePath());
			this.destroy();
		}

		/// <summary>
		/// Returns the live list, so callers see and cause changes.
		/// </summary>
		public List<Str> getPartNames() {
			return myPartNames;
		}

		/// <summary>
		/// Makes the named part the sole selection and announces its animator through
		/// EditorSequencePartSelectedEvent.
		/// </summary>
		public void selectPart(Str selectedItem) {
			reSelectEntity(myParts[selectedItem]);
			Core.eventRouter.fireEvent(new EditorSequencePartSelectedEvent(myParts[selectedItem].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator));
		}

		public VersionedEntity getPart(Str partName) {
			return myParts[partName];
		}

		/// <summary>
		/// Destroys and removes the first spot whose name matches the dot's id.
		/// </summary>
		public void removeSpotForDot(Dot dot) {
			var name = dot.myId.ToString();
			for (int i = 0; i < mySpotsForDots.size(); i++) {
				if (mySpotsForDots[i].name == name) {
					var removed = mySpotsForDots.removeByIndex(i);
					removed.destroy();
					break;
				}
			}
		}

		public Spot getSpotForDot(Dot dot) {
			var name = dot.myId.ToString();
			for (int i = 0; i < mySpotsForDots.size(); i++) {
				if (mySpotsForDots[i].name == name) {
					return mySpotsForDots[i];
				}
			}
			return null;
		}

		/// <summary>
		/// A colour stored in LevelEditorConfig under "DotColor_" plus the dot's data takes
		/// priority. Without one, the spot falls back to the frame chosen by getSpotFrameForDot.
		/// </summary>
		public void updateSpotForDotColor(Dot dot) {
			var spot = getSpotForDot(dot);
			if (spot != null) {
				var color = LevelEditorConfig.getString("DotColor_" + dot.myData.String, string.Empty);
				if (string.IsNullOrEmpty(color)) {
					spot.setFrame(getSpotFrameForDot(dot));
				} else {
					spot.setCustomColor(color);
				}
			}
		}

		/// <summary>
		/// Frame 3 for non-global dots and for global dots that have been moved. Frame 4 only for
		/// global dots that have not been moved.
		/// </summary>
		public int getSpotFrameForDot(Dot dot) {
			if (DotsComponent.isGlobalDot(dot) == false ||
				DotsComponent.isGlobalMovedDot(dot)) {
				return 3;
			}
			return 4;
		}

		/// <summary>
		/// Mirrors the dot position across each axis whose scale is negative. For example, scale x
		/// -1 with dot x 0.3 puts the spot at x -0.3.
		/// </summary>
		public void moveSpotToDotPosition(Entity entity, Dot dot) {
			var spot = getSpotForDot(dot);
			if (spot != null) {
				var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				var xFlip = tdc.getScaleX() < 0;
				var yFlip = tdc.getScaleY() < 0;
				var xPos = xFlip ? -dot.myPosition.x : dot.myPosition.x;
				var yPos = yFlip ? -dot.myPosition.y : dot.myPosition.y;
				spot.transform.localPosition = new Vector3(xPos, yPos, dot.myPosition.z);
			}
		}

		/// <summary>
		/// Creates a draggable spot for a visible dot under the entity, at the dot's x and y after
		/// flipping, with local z set to 0. Dragging moves the spot unless the dot is locked, keeps
		/// the entity's collider off and highlights the nearest level spot. Dropping is handled by
		/// stopSpotDragDropDelegate. Selector dots also get a selector animation, and spawn dots
		/// get a preview object.
		/// </summary>
		public void addSpotForDot(Entity entity, Dot dot, IDotEditor dotEditor) {
			if (!dot.myIsVisibleInEditor)
				return;

			var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			var xFlip = tdc.getScaleX() < 0;
			var yFlip = tdc.getScaleY() < 0;
			var xPos = xFlip ? -dot.myPosition.x : dot.myPosition.x;
			var yPos = yFlip ? -dot.myPosition.y : dot.myPosition.y;

			var spot = BaseObject.createObject<Spot>();
			spot.setAlpha(0.75f);
			spot.setup(0.1f, true);
			var color = LevelEditorConfig.getString("DotColor_" + dot.myData.String, string.Empty);
			if (string.IsNullOrEmpty(color)) {
				spot.setFrame(getSpotFrameForDot(dot));
			} else {
				spot.setCustomColor(color);
			}

			spot.name = dot.myId.ToString();
			EditorEntityUtils._editor_addSpotForDotAsChild(entity, spot);
			spot.transform.localPosition = new Vector3(xPos, yPos, dot.myPosition.z);
			spot.transform.SetZ(0f);

			spot.addCollider();
			spot.enableDD();
			spot.setDDListeners(null,
				(delta) => {
					if (!isDotMovingLocked(dot)) {
						var position = spot.transform.position + delta;
						spot.transform.position = position;
					}
					EditorEntityUtils._editor_enableCollider(entity, false);
					if (dotEditor != null) {
						dotEditor.showNearestSpot(spot.transform.position);
					}
				}, stopSpotDragDropDelegate(entity, dot, spot, meshAnimatorComponent));

			spot.myClickDelegate = new VoidDelegate(() => { selectDot(dot);	});

			mySpotsForDots.add(spot);
			if (dot.myData == SystemStrings.str_smallSelector || dot.myData == SystemStrings.str_bigSelector) {
				var selector = dot.myData == SystemStrings.str_smallSelector
					? MeshAnimator.createFromResource(SystemStrings.str_selectareaSmall, false)
					: MeshAnimator.createFromResource(SystemStrings.str_selectarea, false);
				var animator = selector as MeshAnimatorImpl;
				animator.setSequence(animator.getDefaultSequence(), false);
				spot.addChild(animator.getBaseObject());
				// Places the selector 0.001 beyond the owner animator's world z.
				animator.getBaseObject().transform.SetZ(meshAnimatorComponent.meshAnimator.getBaseObject().transform.position.z + 0.001f);
				animator.removeCollider();
			} else if (dot.myData == SystemStrings.str_spawn_item) {
				addObjectToSpot(entity, spot, SystemStrings.str_itemProduction, SystemStrings.str_spawn_item);
			} else if (dot.myData == SystemStrings.str_spawn_character) {
				addObjectToSpot(entity, spot, SystemStrings.str_ownerspawn, SystemStrings.str_spawn_character);
			}
		}

		public AutoArray<Spot> getSpotsForDots() {
			return mySpotsForDots;
		}

		/// <summary>
		/// Looks up the descriptor named after the animator and its current sequence; for example,
		/// animator Door in sequence open gives "Door#open". When the given feature's createObject
		/// action targets dotName, the created object is parented under the spot, offset from its
		/// pivot dot, and removed when the spot is destroyed.
		/// </summary>
		public void addObjectToSpot(Entity entity, Spot spot, Str featureName, Str dotName) {
			var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			var descriptorName = meshAnimatorComponent.meshAnimator.getName().String + "#" + 
				meshAnimatorComponent.meshAnimator.getCurrentSequenceName();
			var descriptor = Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create(descriptorName));
			if (descriptor != null) {
				var feature = descriptor.getFeature(featureName);
				if (feature != null) {
					var createObjectAction = feature.getActionByType(SystemStrings.str_createObject) as CreateObjectAction;
					if (createObjectAction != null && createObjectAction.getDot() == dotName) {
						var newEntity = createObjectAction.createNewEntity(false);
						var animator = newEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
						spot.addChild(animator.getBaseObject());
						var pivot = Vector3.zero;
						var dots = newEntity.getComponent<DotsComponent>(DotsComponent.index);
						if (dots != null) {
							var pivotDot = dots.getFirstDotByData(SystemStrings.str_pivot);
							if (pivotDot != null) {
								pivot = pivotDot.myPosition;
							}
						}
						newEntity.getComponent<TransformDataComponent>(TransformDataComponent.index).setPosition(
							-pivot.SetZ(-0.01f));
						animator.removeCollider();

						spot.addDestroyHandler(new HookHandler(() => {
							Core.entityEngine.removeEntity(newEntity);
						}));
					}
				}
			}
		}

        /// <summary>
        /// Activates the spot matching the dot and deactivates all others. DotSelectedEvent fires
        /// once per matching spot.
        /// </summary>
        public void selectDot(Dot dot) {
			var name = dot.myId.ToString();
			for (int i = 0; i < mySpotsForDots.size(); i++) {
				if (mySpotsForDots[i].name == name) {
					mySpotsForDots[i].setActive(true);
					Core.eventRouter.fireEvent(new DotSelectedEvent(dot));
				} else {
					mySpotsForDots[i].setActive(false);
				}
			}
        }

        /// <summary>
        /// Stored per dot id in LevelEditorConfig under "DotMovingLocked#id=" plus the id.
        /// </summary>
        public static void setLockDotMoving(Dot dot, bool isMovingLocked) {
			LevelEditorConfig.setBool("DotMovingLocked#id=" + dot.myId, isMovingLocked, true);
		}

		/// <summary>
		/// Defaults to true, so a dot cannot be dragged until it has been explicitly unlocked.
		/// </summary>
		public static bool isDotMovingLocked(Dot dot) {
			return LevelEditorConfig.getBool("DotMovingLocked#id=" + dot.myId, true);
		}

		/// <summary>
		/// On drop, the entity's collider comes back on. If the dot is unlocked, the spot's local
		/// position is flipped back the same way as moveSpotToDotPosition and stored as the dot
		/// position, keeping the dot's z. DotMovedEvent then fires and the frame is recomputed, so
		/// a moved global dot switches to frame 3.
		/// </summary>
		public VoidDelegate stopSpotDragDropDelegate(Entity entity, Dot dot, Spot spot, MeshAnimatorComponent mac) {
			return () => {
				EditorEntityUtils._editor_enableCollider(entity, true);
				if (!isDotMovingLocked(dot)) {
					var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
					var xFlip = tdc.getScaleX() < 0;
					var yFlip = tdc.getScaleY() < 0;
					var xPos = xFlip ? -spot.transform.localPosition.x : spot.transform.localPosition.x;
					var yPos = yFlip ? -spot.transform.localPosition.y : spot.transform.localPosition.y;
					dot.myPosition = new Vector3(xPos, yPos, dot.myPosition.z);
					Core.eventRouter.fireEvent(new DotMovedEvent(dot));
					spot.setFrame(getSpotFrameForDot(dot));
				}
			};
		}

		public void clearSelectedDot() {
			mySelectedDot = null;
		}

		/// <summary>
		/// Highlights the level spot nearest to position. It does nothing if the current level is
		/// not an EELevelObject or no spot is found.
		/// </summary>
		public void showNearestSpot(Vector3 position) {
			var l = LevelObject.getLevelObject() as EELevelObject;
			if (l != null) {
				var index = l.findNearestSpotIndex(position);
				if (index != -1) {
					var spots = l.getSpots();
					var spotComponent = spots[index].getComponent<SpotComponent>(SpotComponent.index);
					spotComponent.mySpot.setFrame(3);//select spot
				}
			}
		}

		/// <summary>
		/// Copies each part's local position and angles into its data component. Scale is not
		/// copied.
		/// </summary>
		private void updateTDCForAllEntities() {
			for (int i = 0; i < myEntities.Count; i++) {
				var entity = myEntities[i];
				var tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				tdc.setPosition(meshAnimatorComponent.meshAnimator.transform.localPosition);
				tdc.setXYAngle(TransformDataComponent.normalizeAngle(meshAnimatorComponent.meshAnimator.transform.localEulerAngles.z));
				tdc.setXZAngle(TransformDataComponent.normalizeAngle(meshAnimatorComponent.meshAnimator.transform.localEulerAngles.y));
			}
		}

		/// <summary>
		/// The order matters. Edits are committed to the old frame while activeFrameIndex still
		/// points to it. Only then does the index change and the animator jump to frame i.
		/// Transform data is resynced from the new pose before the window, sort order and layer
		/// list are refreshed.
		/// </summary>
		public void setActiveFrame(int i) {
			if (mainMeshAnimator != null) {
				updateTDCForAllEntities();
				updateCurrentKeyFrame();
				myActiveFrameIndex = i;
				mainMeshAnimator.Pause = true;
				mainMeshAnimator.setFrame(i);
				updateTDCForAllEntities();
				myMeshAnimatorEditorWindow.setupAdditionalWindow();
				sortPartList();
				myMeshAnimatorEditorWindow.getLayersWindow().updateItemOrder();
			}
		}

		/// <summary>
		/// Ctrl+S saves under the name in the main panel's input field. Per-selection shortcuts are
		/// processed afterwards for every key.
		/// </summary>
		public void processShortcuts(KeyDownEvent evt) {
			switch (evt.myKeyCode) {
				case KeyCode.S:
					if (Core.windowManager.isAnyControlPressed()) {
						saveObject(myMeshAnimatorEditorWindow.myMainPanel.myNewObjectNameInputField.getText());
					}
					break;
			}
			processShortcutsForSelectedObjects(evt);
		}

		private void processShortcutsForSelectedObjects(KeyDownEvent evt) {
			if (Core.TEXT_INPUT_MODE)
				return;
			// Runs backwards because Delete removes the current entity from mySelectedObjects
			// during the loop.
			for (int i = mySelectedObjects.Count - 1; i >= 0; i--) {
				var vEntity = mySelectedObjects[i];
				processShortcutsForSelectedEntity(evt, vEntity);
			}
		}

		private void processShortcutsForSelectedEntity(KeyDownEvent evt, VersionedEntity selectedEntity) {
			switch (evt.myKeyCode) {
				case KeyCode.UpArrow:
					moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(), 0, 0.01f);
					myMeshAnimatorEditorWindow.updateTransformProperty();
					break;
				case KeyCode.DownArrow:
					moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(), 0, -0.01f);
					myMeshAnimatorEditorWindow.updateTransformProperty();
					break;
				case KeyCode.LeftArrow:
					moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(), -0.01f, 0);
					myMeshAnimatorEditorWindow.updateTransformProperty();
					break;
				case KeyCode.RightArrow:
					moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(), 0.01f, 0);
					myMeshAnimatorEditorWindow.updateTransformProperty();
					break;
				case KeyCode.Delete:
					// The window is refreshed only when this is the last selected entity. In the
					// backward loop, that is the final deletion, so several deletions refresh
					// once.
					unSelectEntity(selectedEntity, mySelectedObjects.Count == 1);
					var tc = selectedEntity.getComponent<TransformComponent>(TransformComponent.index);
					// Destroys the part's game object, detaches it from the main animator and
					// removes the entity. It then removes the part from the lists by name.
					BaseObject.destroy(tc.myTransform.gameObject, 0);
					var selectedMeshAnimatorComponent = selectedEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
					mainMeshAnimator.removePart(selectedMeshAnimatorComponent.meshAnimator);
					var nc = selectedEntity.getComponent<NameComponent>(NameComponent.index);
					var selectedPartName = nc.Name;
					Core.entityEngine.removeEntity(selectedEntity);
					myEntities.Remove(selectedEntity);
					myPartNames.Remove(selectedPartName);
					myParts.Remove(selectedPartName);
					break;
			}
		}

		/// <summary>
		/// Nudges by 0.01 per key press, or 0.1 with Shift. AutoUpdate is on only while x and y
		/// change.
		/// </summary>
		private void moveObjectView(Entity selectedEntity, bool shift, float x, float y) {
			if (shift) {
				x *= 10;
				y *= 10;
			}

			var tdc = selectedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			tdc.AutoUpdate = true;
			tdc.x += x;
			tdc.y += y;
			tdc.AutoUpdate = false;
		}

		/// <summary>
		/// Adds a sequence built from stubs, with eight camera slots when withCameras is set. It
		/// then seeds frame 0 with one key frame per part; for a camera sequence,
		/// addKeyFrameToSequence spreads it to every slot.
		/// </summary>
		public void addNewSequence(string inputString, bool withCameras=true) {
			var sequenceName = Str.create(inputString);
			Sequence sequence;
			if (withCameras) {
				sequence = new Sequence();
				sequence.myCameras = new AutoArray<Sequence>(8);
				for (int i = 0; i < 8; i++) {
					sequence.myCameras[i] = createStubSequence();
				}
				mainMeshAnimator._sys_addSequence(sequenceName, sequence);
			} else {
				sequence =  createStubSequence();
				mainMeshAnimator._sys_addSequence(sequenceName, sequence);
			}
			var partNames = mainMeshAnimator.getParts();
			for (var i = 0; i < partNames.Count; i++) {
				var partName = partNames[i].mySequenceName;
				var part = partNames[i].mySequencePart;
				addKeyFrameToSequence(createKeyFrameForAnimator(partName, part), sequence);
			}
			myMeshAnimatorEditorWindow.getSequenceWindow().setupSequenceList();
		}

		/// <summary>
		/// A sequence holding a single empty frame, which key frames then animate.
		/// </summary>
		private static Sequence createStubSequence() {
			var sequence = new Sequence();
			sequence.myFrames = new Frame[1];
			var frame0 = new Frame();
			sequence.myFrames[0] = frame0;
			return sequence;
		}

		/// <summary>
		/// Removes key frames at frameNumber from the current top-level sequence, not from a camera
		/// slot.
		/// </summary>
		public void removeKeyFrame(int frameNumber) {
			if (mainMeshAnimator != null) {
				var currentSequence = mainMeshAnimator.getCurrentSequence();
				currentSequence.removeKeyFrames(frameNumber);
			}
		}
	}
}
