/*
 * Draws a pulsing selection marker under game objects and keeps the marker's animation in step
 * with whether the object's worker can reach it. addObjectSelector builds the marker entity from
 * the target's selector dots or its descriptor's selector type. It then places, layers and scales
 * the marker on the grid layer, starts a pulse tween, and queues a repeating job that calls
 * checkPathAndAction to choose the idle0, idle1 or idle2 sequence. Markers and their jobs are
 * tracked per selector name in two static maps. removeObjectSelector clears those entries one
 * target at a time, and a level-unload listener clears both maps at once. A separate registry of
 * per-name selector scales is loaded from and saved to a JSON config.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ni.@async;
using ni.serialization;
using ni.tween;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.features;
using ni.game.spots;
using ni.io.file;
using ni.algo.collection;
using ni.algo.graph;
using ni.utils.str;
using ni.game.logic.actions;

namespace ni.game.logic
{
	public static class ObjectSelector
	{
		/// <summary>
		/// Static constructor, so the unload listener is registered before the first selector is
		/// added or removed.
		/// </summary>
		static ObjectSelector()
		{
			Core.eventRouter.registerListener<LevelUnLoadedEvent>((LevelUnLoadedEvent evt) => {
				cleanUp();
			}, false);
		}

        /// <summary>
        /// Clears both maps without touching the marker entities or checker jobs that they refer
        /// to.
        /// </summary>
        public static void cleanUp()
        {
            selectsMap.Clear();
            selectCheckerMap.Clear();
        }

		/// <summary>
		/// Maps selector name to target entity to the marker entity's owner handle. A null value
		/// means there is no marker, because removeObjectSelector stores null instead of deleting
		/// the key.
		/// </summary>
		static HashMap<Str, HashMap<VersionedEntity, VersionedEntity>> selectsMap = new HashMap<Str, HashMap<VersionedEntity, VersionedEntity>>();
		/// <summary>
		/// Maps selector name to target entity to the repeating job that updates that marker's
		/// sequence.
		/// </summary>
		static HashMap<Str, HashMap<VersionedEntity, FunctionJob>> selectCheckerMap = new HashMap<Str, HashMap<VersionedEntity, FunctionJob>>();

		/// <summary>
		/// Creates the inner map lazily. A null read from the outer map is treated as a missing
		/// key, so the first call for a name allocates the map and stores it.
		/// </summary>
		private static HashMap<VersionedEntity, VersionedEntity> getSelects(Str selectorName)
		{
			HashMap<VersionedEntity, VersionedEntity> selects = selectsMap[selectorName];
			if (selects == null)
			{
				selects = new HashMap<VersionedEntity, VersionedEntity>();
				selectsMap[selectorName] = selects;
			}
			return selects;
		}

		/// <summary>
		/// Same lazy creation as getSelects, applied to the checker-job map.
		/// </summary>
		private static HashMap<VersionedEntity, FunctionJob> getSelectChecker(Str selectorName)
		{
			HashMap<VersionedEntity, FunctionJob> selects = selectCheckerMap[selectorName];
			if (selects == null)
			{
				selects = new HashMap<VersionedEntity, FunctionJob>();
				selectCheckerMap[selectorName] = selects;
			}
			return selects;
		}

        /// <summary>
        /// Finds a z for the marker when another animated object overlaps the target. Layers are
        /// scanned from the target's own layer down to 0, and each layer is scanned from its last
        /// entity backwards. Entities that have a GameObjectDescriptorComponent, or that have no
        /// mesh animator, are skipped. The first live animator whose z is greater than obj's and
        /// whose AABB intersects obj's AABB wins, and z is set just under it. For example, obj at z
        /// 5 with an overlapping object at z 7 gives z 6.9999. Returns false with z 0 when either
        /// input is dead or no object qualifies.
        /// </summary>
        private static bool getSelectorZ(EELevelObject lo, VersionedEntity entity, MeshAnimator obj, out float z)
        {
            z = 0;
            if (!entity.isAlive() || !obj.getBaseObject().isAlive())
            {
                return false;
            }

            var selectoAABB = obj.getAABB();

            var layer = entity.getComponent<LayerComponent>(LayerComponent.index);
            for (int l = layer.myLayer; l >= 0; --l)
            {
                var es = lo.getEntities(l);
                for (int e = es.Count - 1; e >= 0; --e)
                {
                    var anotherEntity = es[e];
                    if (!anotherEntity.isAlive())
                    {
                        continue;
                    }
                    var gdc = anotherEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                    if (gdc != null)
                    {
                        continue;
                    }

                    var anotherAmc = anotherEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    if (anotherAmc == null)
                    {
                        continue;
                    }
                    var anotherMa = anotherAmc.meshAnimator;
                    if (!anotherMa.getBaseObject().isAlive() || obj.getBaseObject().transform.position.z >= anotherMa.getBaseObject().transform.position.z)
                    {
                        continue;
                    }
                    if (!anotherMa.getAABB().Intersects(selectoAABB))
                    {
                        continue;
                    }
                    z = anotherMa.getBaseObject().transform.position.z - 0.0001f;
                    return true;
                }
            }

            return false;
        }

		public static void addObjectSelector(Str selectorName, VersionedEntity entity)
		{
			HashMap<VersionedEntity, VersionedEntity> selects = getSelects(selectorName);
			// Returns early if this target already has a marker under this selector name.
			VersionedEntity selector = selects[entity.getOwner()];
			if (selector != null)
			{
				return;
			}

			MeshAnimatorComponent objMAComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator objMA = objMAComponent.meshAnimator;
			// Bounds and z are measured on the shadow animator when there is one. The cave name
			// check and the checker job use the object's own animator.
			var sourceMA = objMA;
			if (sourceMA.getShadow() != null)
			{
				sourceMA = sourceMA.getShadow();
			}
			bool isSmall;
			// Besides giving the starting sequence, this call filters targets: if the target is
			// dead, its selector type is no, or it lacks a queueForWork feature, no marker is
			// made.
			Str path2Worker = checkPathAndAction(entity, objMAComponent, out isSmall);
			if (path2Worker == null) {
				return;
			}
			Entity selectorEntity = null;
			var label = entity.getComponent<LabelComponent>(LabelComponent.index);
			var selectorScaleX = label.getSelectorScaleX();
			var selectorScaleY = label.getSelectorScaleY();

			//check dot selector
			var dot = DotsComponent.getDotForEntity(entity, SystemStrings.str_smallSelector);
			// Dots take priority. A smallSelector dot gives the small area with the small scale
			// factors; failing that, a bigSelector dot gives the normal area. Only when neither
			// dot exists does the descriptor's isSmall decide.
			if (dot == null)
			{
				dot = DotsComponent.getDotForEntity(entity, SystemStrings.str_bigSelector);
				if (dot != null)
				{
					selectorEntity = new MeshAnimatorSerializer(SystemStrings.str_selectarea, path2Worker).createEntity();
				}
			}
			else
			{
				selectorEntity = new MeshAnimatorSerializer(SystemStrings.str_selectareaSmall, path2Worker).createEntity();
				selectorScaleX *= SystemConstants.SmallSelectorScaleX;
				selectorScaleY *= SystemConstants.SmallSelectorScaleY;
			}

			if (dot == null)
			{
				if (isSmall)
				{
					selectorEntity = new MeshAnimatorSerializer(SystemStrings.str_selectareaSmall, path2Worker).createEntity();
					selectorScaleX *= SystemConstants.SmallSelectorScaleX;
					selectorScaleY *= SystemConstants.SmallSelectorScaleY;
				}
				else
				{
					selectorEntity = new MeshAnimatorSerializer(SystemStrings.str_selectarea, path2Worker).createEntity();
				}
			}

			// Stored as the marker's owner handle, which removeObjectSelector later passes to
			// removeEntity.
			selects[entity] = selectorEntity.getOwner();
			MeshAnimatorComponent selectorMAComponent = selectorEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator selectorMA = selectorMAComponent.meshAnimator;

			EELevelObject lo = LevelObject.getLevelObject() as EELevelObject;
			DisplayObject layer = lo.getGridLayer();
			// Added at a zero offset. The actual placement comes from the TransformDataComponent
			// values set below.
			layer.addChild(selectorMA.getBaseObject(), new Vector3());
			var sMATransform = selectorEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			var tdComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);

			// With a dot, the marker is centred on the dot's absolute position, shifted by the
			// target's pivot.
			if (dot != null)
			{
				var center = DotsComponent.getDotAbsolutePositionForEntity(entity, dot);
				sMATransform.x = center.x - tdComponent.pivot.x;
				sMATransform.y = center.y - tdComponent.pivot.y;
			}
			else
			{
				var bounds = sourceMA.recalculateBounds();
				sMATransform.x = tdComponent.x - tdComponent.pivot.x;

				var newSelectorBounds = selectorMA.recalculateBounds();

				{

					// Compares the target's scaled height with the marker's height. Example:
					// bounds min.y -10, max.y 50 and scaleY 1 give oldH 60. A marker 20 high then
					// gets y = target y - 10 + 8 - pivot.y, near the bottom edge. A marker 80 high
					// gets y = target y + 50 - 30 - pivot.y, the middle of the unscaled bounds.
					var oldH = (bounds.max.y - bounds.min.y) * tdComponent.getScaleY();
					float hSelector = newSelectorBounds.max.y - newSelectorBounds.min.y;
					if (oldH > hSelector)
					{
						sMATransform.y = tdComponent.y + bounds.min.y + (hSelector * 0.4f) - tdComponent.pivot.y;
					}
					else
					{
						sMATransform.y = tdComponent.y + bounds.max.y - (bounds.max.y - bounds.min.y) / 2.0f - tdComponent.pivot.y;
					}
				}
			}

			float z;
			// If an overlapping object has a greater z, the marker takes a world-space z just
			// under it. Otherwise z is the target's z plus 9, flagged as a local position.
			if (getSelectorZ(lo, entity, sourceMA, out z))
			{
				sMATransform.z = z;
				sMATransform.LocalPosition = false;
			}
			else
			{
				sMATransform.z = tdComponent.z + 9.0f;
				sMATransform.LocalPosition = true;
			}

			// Only animators whose name starts with cave multiply the target's own scale into the
			// marker scale. All others use the label scales alone, times the small factors when
			// the small area was chosen.
			if (objMA.getName().String.StartsWith("cave"))
			{
				sMATransform.setScale(selectorScaleX * tdComponent.getScaleX(), selectorScaleY * tdComponent.getScaleY());
			}
			else
			{
				sMATransform.setScale(selectorScaleX, selectorScaleY);
			}

			TransformComponent sTransform = selectorEntity.getComponent<TransformComponent>(TransformComponent.index);
			sMATransform._system_setUpdateTransform(sTransform.myTransform);

			ITween tween = TweenEffects.pulseScaleForSelectorEntityEffect(selectorEntity, true);
			TweenEngine.addTween(tween);

			// The pulse tween is destroyed together with the marker's base object, so any removal
			// path stops it.
			selectorMA.getBaseObject().addDestroyHandler(new HookHandler(() => {
				tween.destroy();
			}), null);

			// Declared before assignment so the delegate can cancel its own job. Each run
			// re-evaluates checkPathAndAction and switches the marker's sequence. The job cancels
			// itself when the target or the marker object is dead, or when the target no longer
			// qualifies; in that case the marker entity is left as it is.
			FunctionJob job = null;
			job = Core.gameplayProcessor.queueJob(100, new JobDelegate(() =>
			{
				if (!entity.isAlive() || selectorMA == null || selectorMA.getBaseObject() == null || !selectorMA.getBaseObject().isAlive())
				{
					Core.gameplayProcessor.cancelJob(job);
					return;
				}
				Str curSequence = checkPathAndAction(entity, objMAComponent, out isSmall);
				if (curSequence == null)
				{
					Core.gameplayProcessor.cancelJob(job);
					return;
				}

				selectorMA.setSequence(curSequence, false);
			}), "selectChecker", true);

			// Overwrites any earlier job handle for this target under the same selector name.
			getSelectChecker(selectorName)[entity] = job;
		}

		/// <summary>
		/// The two halves run independently. A missing job or a missing marker entry is skipped,
		/// and entries are set to null rather than removed.
		/// </summary>
		public static void removeObjectSelector(Str selectorName, VersionedEntity entity)
		{
			HashMap<VersionedEntity, FunctionJob> checkers = getSelectChecker(selectorName);
			FunctionJob checker = checkers[entity];
			if (checker != null)
			{
				Core.gameplayProcessor.cancelJob(checker);
				checkers[entity] = null;
			}

			HashMap<VersionedEntity, VersionedEntity> selects = getSelects(selectorName);
			VersionedEntity selector = selects[entity.getOwner()];
			if (selector != null)
			{
				selects[entity.getOwner()] = null;
				// If the marker has an unload policy component, it is applied before the entity is
				// removed.
				var selectorUnloadPolicyComponent = selector.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
				if (selectorUnloadPolicyComponent != null)
				{
					selectorUnloadPolicyComponent.apply(selector);
				}
				Core.entityEngine.removeEntity(selector);
			}
		}

		/// <summary>
		/// Maps the target's descriptor and work state to a marker sequence name, or to null when
		/// no marker should show. Returns null for a dead entity, a missing descriptor (logged as
		/// an error), selector type no, or no queueForWork feature. Returns idle2 when that feature
		/// has no QueueForWorkAction. With a passable path to a worker base, it returns idle0 if
		/// the feature can act and idle1 otherwise. Without such a path it returns idle2. For big
		/// selectors this becomes idle1, unless the target has the levelUpBoost label or its own
		/// animation is currently idle0.
		/// </summary>
		private static Str checkPathAndAction(Entity entity, MeshAnimatorComponent objMA, out bool isSmall)
		{
			isSmall = false;
			if (!entity.isAlive())
			{
				return null;
			}

            GameObjectDescriptorComponent gdc = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (gdc == null)
            {
                Debug.LogError("gdc == null but entity is alive");
                return null;
            }
            if (gdc.myGameObjectDescriptor == null)
            {
                Debug.LogError("gdc.myGameObjectDescriptor == null but entity is alive");
                return null;
            }

			// Every type other than big counts as small, including no, which returns null on the
			// next check anyway.
			isSmall = gdc.myGameObjectDescriptor.getSelectorType() != "big";
			if (gdc.myGameObjectDescriptor.getSelectorType() == "no")
			{
				return null;
			}

			var qf = gdc.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
			if (qf == null)
			{
				return null;
			}
			var qa = qf.getActionByType(SystemStrings.str_queueForWork) as QueueForWorkAction;
			if (qa == null)
			{
				return SystemStrings.str_idle2;
			}
			WorkerBaseFeature workerBaseFeature;
			// The path search is given the action's actor, and it also reports the worker base it
			// reached.
			List<Node<SpotNode>> pathToWorker = WorkerBaseFeature.findPathTo(entity, out workerBaseFeature, qa.myActor);
			if (pathToWorker != null && WorkerBaseFeature.isPathPassable(pathToWorker) && workerBaseFeature != null)
			{
				if (qf.canDoActions())
					return SystemStrings.str_idle0;
				else return SystemStrings.str_idle1;
			}
			else
			{
				Str curAnimation = SystemStrings.str_idle2; //нет пути

				if (!isSmall)
				{
					//запрет менять анимацию на idle1 на прокачке здания
					var label = entity.getComponent<LabelComponent> ( LabelComponent.index );
					if ( label == null || label.myLabels.IndexOf ( SystemStrings.str_levelUpBoost ) == -1 )
					{
						if (objMA.meshAnimator.getCurrentSequenceName() != SystemStrings.str_idle0) //если нельзя юзать заменяем Idle2 на Idle1
                        {
                            curAnimation = SystemStrings.str_idle1;
                        }
					}
				}

				return curAnimation;
			}
		}

		readonly static Str strConfigObjectSelectorRegistry = Str.create("Config/objectSelectorRegistry");

		static Dictionary<Str, ObjectSelectorRegistryItem> ObjectSelectorRegistryRegistry = new Dictionary<Str, ObjectSelectorRegistryItem>();

		/// <summary>
		/// Rebuilds the scale registry from the config, clearing it first so entries from a
		/// previous load do not remain. Items without a name are skipped, and a missing scaleX or
		/// scaleY reads as 1.0. If no serializer is returned, the registry stays empty.
		/// </summary>
		public static void loadRegistry()
		{
			ObjectSelectorRegistryRegistry.Clear();

			JsonSerializer pointJson = JsonSerializer.createFromTextFile(strConfigObjectSelectorRegistry, false);
			if (pointJson != null)
			{
				JsonSerializer.Array grassArray = pointJson.getArray("objectsGlobalObjectSelector");

				for (int i = 0; i < grassArray.size(); ++i)
				{
					Str name = grassArray.getItem(i).getStr("name");

					float scaleX = grassArray.getItem(i).getFloat("scaleX", 1.0f);
					float scaleY = grassArray.getItem(i).getFloat("scaleY", 1.0f);

					if (!Str.isNullOrEmpty(name))
					{
						// Gets or creates the item, so a name repeated later in the array
						// overwrites the earlier scales.
						ObjectSelectorRegistryItem objectSelectorItem = getObjectSelectorRegistryItem(name);
						objectSelectorItem.ScaleX = scaleX;
						objectSelectorItem.ScaleY = scaleY;
					}
				}
			}
		}

		/// <summary>
		/// Writes the registry as JSON in the same array layout that loadRegistry reads. Names are
		/// sorted to give a stable file order. Items with both scales at 1.0 are left out, and any
		/// single scale of 1.0 is omitted, which loadRegistry reads back as its 1.0 default.
		/// </summary>
		public static void saveRegistry()
		{
			JsonSerializer json = new JsonSerializer();

			JsonSerializer.Array pointJsonArray = json.addArray("objectsGlobalObjectSelector");

			List<Str> keys = new List<Str>(ObjectSelectorRegistryRegistry.Keys);
			keys.Sort();

			foreach (Str name in keys)
			{
				ObjectSelectorRegistryItem objectSelectorItem = getObjectSelectorRegistryItem(name);

				if (objectSelectorItem.isDefault())
				{
					continue;
				}

				JsonSerializer item = pointJsonArray.addItem();
				item.add("name", name);

				if (objectSelectorItem.ScaleX != 1.0f)
				{
					item.add("scaleX", objectSelectorItem.ScaleX);
				}
				if (objectSelectorItem.ScaleY != 1.0f)
				{
					item.add("scaleY", objectSelectorItem.ScaleY);
				}
			}

			string path = "Assets/Resources/Common/Config/objectSelectorRegistry.txt";
			TextFile configFile = new TextFile(path);
			configFile.write(json.serialize());
		}

		/// <summary>
		/// This lookup has a side effect: an unknown name gets a default item added to the
		/// registry, and saveRegistry skips such items.
		/// </summary>
		public static ObjectSelectorRegistryItem getObjectSelectorRegistryItem(Str name)
		{
			ObjectSelectorRegistryItem objectSelectorRegistryItem;
			ObjectSelectorRegistryRegistry.TryGetValue(name, out objectSelectorRegistryItem);
			if (objectSelectorRegistryItem == null)
			{
				objectSelectorRegistryItem = new ObjectSelectorRegistryItem();
				ObjectSelectorRegistryRegistry.Add(name, objectSelectorRegistryItem);
			}
			return objectSelectorRegistryItem;
		}
	}

	/// <summary>
	/// A per-name scale pair. A value of 1.0 on both axes is the default that saveRegistry leaves
	/// out.
	/// </summary>
	public class ObjectSelectorRegistryItem
	{
		public float ScaleX = 1.0f;
		public float ScaleY = 1.0f;

		public bool isDefault()
		{
			return ScaleX == 1.0f && ScaleY == 1.0f;
		}

		public void setDefault()
		{
			ScaleX = 1.0f;
			ScaleY = 1.0f;
		}
	}
}
