/*
 * Edits per-object-type transform factors: X scale, Y scale and an XY angle, kept in the
 * TransformDataComponent registry. Each change is applied to every placed entity of that type.
 * Entities carry the factor folded into their own transform, so a change rescales them by new/old
 * or rotates them by the difference. Only then is the registry item updated. resetTransformData
 * takes the current factors out of the entities before resetData restores the item's defaults.
 */
using System.Collections.Generic;

using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class TransformGlobalPropertiesPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorTransformGlobalPropertiesPath = Str.create(@"Data/Windows/EditorTransformGlobalProperties");

		/// <summary>
		/// Edit that applyToEntities performs on a single entity's transform.
		/// </summary>
		public delegate void TransformDataDelegate(TransformDataComponent transformDataComponent);


		private NISpinControl myScaleXControl;
		private NISpinControl myScaleYControl;
		private NISpinControl myAngleControl;

		private Str myCurrentObjectType;


		public TransformGlobalPropertiesPanel()
		{
		}


		override protected void onCreated()
		{
			myComponentPanelName = "TransformPanelGlobals";
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorTransformGlobalPropertiesPath);

			addChild(myPanel);

			base.onCreated();

			myScaleXControl = getChildByName<NISpinControl>("ScaleXSpin");
			myScaleYControl = getChildByName<NISpinControl>("ScaleYSpin");
			myAngleControl = getChildByName<NISpinControl>("AngleSpin");
		}


		public void initialize(Str objectType, TransformDataComponent transformDataComponent)
		{
			if (checkIsFolded())
			{
				return;
			}

			myCurrentObjectType = objectType;
			TransformDataRegistryItem regItem = TransformDataComponent.getTransformDataRegistryItem(myCurrentObjectType);


			myScaleXControl.setValue(regItem.ScaleX);
			myScaleXControl.setOnValueChangeDelegate((float value) =>
				{
					applyToEntities(myCurrentObjectType, delegate(TransformDataComponent t)
						{
							// Scaling by new/old keeps each entity's own factor: registry 2,
							// entity 4 and new value 3 give 4*3/2 = 6. The old regItem.ScaleX must
							// still be in place, so the item is updated only after this call.
							t.setScaleX(value * t.getScaleX() / regItem.ScaleX);
						});

					regItem.ScaleX = value;
				});

			myScaleYControl.setValue(regItem.ScaleY);
			myScaleYControl.setOnValueChangeDelegate((float value) =>
				{
					applyToEntities(myCurrentObjectType, delegate(TransformDataComponent t)
						{
							t.setScaleY(value * t.getScaleY() / regItem.ScaleY);
						});

					regItem.ScaleY = value;
				});

			myAngleControl.setValue(regItem.XYAngle);
			// Uses the update delegate and returns the normalized angle, which is also written
			// back into the spinner.
			myAngleControl.setOnValueUpdateDelegate((float value) =>
				{
					value = TransformDataComponent.normalizeAngle(value);

					// Entities turn by the difference from the stored angle, taken after
					// normalization. For example, stored 10 and new 25 turn every entity by 15.
					float deltaAngleInRadians = value - regItem.XYAngle;
					applyToEntities(myCurrentObjectType, delegate(TransformDataComponent t)
						{
							t.setXYAngle(t.getXYAngle() + deltaAngleInRadians);
						});

					regItem.XYAngle = value;

					myAngleControl.setValue(value, false);

					return value;
				});
		}


		/// <summary>
		/// Visits every layer of an EELevelObject level and calls the delegate on the
		/// TransformDataComponent of each entity whose serializer reports objectType. A null
		/// delegate makes this a walk that changes nothing, and a level that is not an
		/// EELevelObject is skipped.
		/// </summary>
		public void applyToEntities(Str objectType, TransformDataDelegate transformDataDelegate)
		{
			EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
			if (levelObject != null)
				for (int layer=0; layer<SystemConstants.LayersNumber; ++layer)
				{
					List<VersionedEntity> entities = levelObject.getEntities(layer);
                    for (int entityId = 0; entityId < entities.Count; ++entityId)
					{
                        Entity entity = entities[entityId];
						if (entity.hasComponent(SerializerComponent.index) &&
						    objectType == entity.getComponent(SerializerComponent.index).merge<SerializerComponent>().mySerializer.getObjectType())
						{
							ni.ee.components.TransformDataComponent transformComponent = entity.getComponent(TransformDataComponent.index).merge<TransformDataComponent>();
							if (transformDataDelegate != null)
							{
								transformDataDelegate(transformComponent);
							}
						}
					}
				}
		}


		public override void apply()
		{
			TransformDataComponent.saveRegistry();
		}


		public void resetData()
		{
			resetTransformData();

			TransformDataRegistryItem regItem = TransformDataComponent.getTransformDataRegistryItem(myCurrentObjectType);
			regItem.setDefault();
		}


		public void resetToDefaults()
		{
			resetData();

			TransformDataComponent.saveRegistry();
		}


		/// <summary>
		/// Divides out the registry scales and subtracts the registry angle from every entity of
		/// the type; for example, scale 6 with factor 3 goes back to 2. This must run while regItem
		/// still holds the current values, before setDefault.
		/// </summary>
		private void resetTransformData()
		{
			TransformDataRegistryItem regItem = TransformDataComponent.getTransformDataRegistryItem(myCurrentObjectType);

			applyToEntities(myCurrentObjectType, delegate(TransformDataComponent t)
				{
					t.setScaleX(t.getScaleX() / regItem.ScaleX);
				});

			applyToEntities(myCurrentObjectType, delegate(TransformDataComponent t)
				{
					t.setScaleY(t.getScaleY() / regItem.ScaleY);
				});

			applyToEntities(myCurrentObjectType, delegate(TransformDataComponent t)
				{
					t.setXYAngle(t.getXYAngle() - regItem.XYAngle);
				});
		}
	} // класс TransformGlobalPropertiesPanel
} // namespace ni.leveleditor
