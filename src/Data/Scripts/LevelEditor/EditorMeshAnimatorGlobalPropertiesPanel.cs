/*
 * Edits per-object-type mesh animation settings: the frame rate of each sequence and the category
 * the object type is filed under. initialize binds three controls to the animator of the given
 * MeshAnimatorComponent. The FPS handler updates matching entities in the level and writes the
 * rate to the MeshAnimator registry. The category handler writes only to the registry. The
 * handlers never save; apply and resetToDefaults call saveRegistry.
 */
using System.Collections.Generic;

using ni.algo.collection;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class MeshAnimatorGlobalPropertiesPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorMeshAnimatorGlobalPropertiesPath = Str.create(@"Data/Windows/EditorMeshAnimatorGlobalProperties");


		private NISpinControl myFPSSpinControl;
		private NIDropDownList myMoveToCategoryDropDownList;
		private NIDropDownList mySequenceDropDownList;

		/// <summary>
		/// Animator from the last initialize call. Each handler reads its name and current sequence
		/// when it fires, not when it was attached.
		/// </summary>
		private MeshAnimator myMeshAnimator;


		public MeshAnimatorGlobalPropertiesPanel()
		{
		}


		override protected void onCreated()
		{
			myComponentPanelName = "MeshAnimatorGlobals";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorMeshAnimatorGlobalPropertiesPath);

			addChild(myPanel);

			base.onCreated();
			
			myFPSSpinControl = getChildByName<NISpinControl>("FPSSpin");
			myMoveToCategoryDropDownList = getChildByName<NIDropDownList>("MoveToCategoryDropDownList");
			mySequenceDropDownList = getChildByName<NIDropDownList>("SequenceDropDownList");
		}


		public void initialize(MeshAnimatorComponent meshAnimatorComponent)
		{
			// A folded panel skips setup and leaves the controls and myMeshAnimator as they were.
			if (checkIsFolded())
			{
				return;
			}

			myMeshAnimator = meshAnimatorComponent.meshAnimator;

			int currentSequenceFPS = MeshAnimator.getFPSFromRegistry(myMeshAnimator.getName().String, myMeshAnimator.getCurrentSequenceName().String);
			// -1 from the registry means no rate is stored for this object type and sequence, so
			// the spinner shows 30.
			if (currentSequenceFPS != -1)
				myFPSSpinControl.setValue(currentSequenceFPS, false);
			else
				myFPSSpinControl.setValue(30, false);

			myFPSSpinControl.setOnValueChangeDelegate((float value) =>
				{
					// Placed entities are updated before the registry. Both use the sequence that
					// is current when the value changes.
					applyFPSToEntities(myMeshAnimator.getName(), myMeshAnimator.getCurrentSequenceName(), (int)value);
					MeshAnimator.setFPSToRegistry(myMeshAnimator.getName().String, myMeshAnimator.getCurrentSequenceName().String, (int)value);
				});

			myMoveToCategoryDropDownList.initialize(MeshAnimator.getCategories());
			myMoveToCategoryDropDownList.setSelectedItem(Str.create(MeshAnimator.getCategory(myMeshAnimator.getName())));

			myMoveToCategoryDropDownList.setOnSelectItemDelegate(() =>
				{
					MeshAnimator.setObjectCategoryToRegistry(myMeshAnimator.getName().String, myMoveToCategoryDropDownList.getSelectedItem().String);
				});

			mySequenceDropDownList.initialize(myMeshAnimator.getSequences());

			mySequenceDropDownList.setOnSelectItemDelegate(() =>
				{
					myMeshAnimator.setSequence(mySequenceDropDownList.getSelectedItemIndex(), false);
					myFPSSpinControl.setValue(myMeshAnimator.getCurrentSequenceFPS());
				});

			// The current sequence is selected only after the list is filled and its handler
			// attached.
			mySequenceDropDownList.setSelectedItemIndex(myMeshAnimator.getCurrentSequenceIndex());
		}


		public override void apply()
		{
			MeshAnimator.saveRegistry();
		}


		/// <summary>
		/// Walks every layer and sets the rate of sequenceName on each entity that has a
		/// MeshAnimatorComponent and whose serializer reports objectType, so all placed instances
		/// of the type change together. Nothing happens when the level object is not an
		/// EELevelObject.
		/// </summary>
		private void applyFPSToEntities(Str objectType, Str sequenceName, int fps)
		{
			EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
			if (levelObject != null)
				for (int layer=0; layer<SystemConstants.LayersNumber; ++layer)
				{
					List<VersionedEntity> entities = levelObject.getEntities(layer);
                    for (int entityId = 0; entityId < entities.Count; ++entityId)
					{
                        Entity entity = entities[entityId];
						SerializerComponent serializerComponent = (SerializerComponent)entity.getComponent(SerializerComponent.index);
						if (serializerComponent != null && objectType == serializerComponent.mySerializer.getObjectType()
                            && entity.hasComponent(MeshAnimatorComponent.index))
						{
							(entity.getComponent(MeshAnimatorComponent.index) as MeshAnimatorComponent).meshAnimator.setSequenceFPS(sequenceName, fps);
						}
					}
				}
		}


		/// <summary>
		/// Writes 30 for every sequence of this object type, drops its category entry and saves.
		/// Placed entities and the panel's controls are not touched here.
		/// </summary>
		public void resetToDefaults()
		{
			AutoArray<Str> sequences = myMeshAnimator.getSequences();
			for (int index = 0; index < sequences.size(); index++)
			{
				MeshAnimator.setFPSToRegistry(myMeshAnimator.getName().String, sequences[index].String, 30);
			}
			MeshAnimator.removeObjectCategoryFromRegistry(myMeshAnimator.getName().String);
			MeshAnimator.saveRegistry();
		}
	} // класс MeshAnimatorGlobalPropertiesPanel
} // namespace ni.leveleditor
