/*
 * Destroys an entity in a fixed order. It first cancels any queued work tied to the entity's
 * descriptor and unbinds it. It then marks the name as destroyed and drops it from the name
 * lookup. Finally it removes the entity from the entity engine, either at once or after a removal
 * tween or a stop animation, as "animation" selects.
 */
using ni.ee;
using ni.utils.str;
using ni.ee.components;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.@async;
using ni.tween;
using ni.serialization;
using UnityEngine;

namespace ni.game.logic.actions
{
    public class DestroyAction : ActionBase
    {
		/// <summary>
		/// Selects the removal style. "destroyTween" plays a removal tween, "out" stops the mesh
		/// animator first, and any other value, or none, removes the entity at once.
		/// </summary>
		public string myAnimation;

		public DestroyAction()
        {
            
        }

        public override ActionBase createInstance()
        {
            return new DestroyAction();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myAnimation = json.getString("animation", null);
        }

        static Str str_destroyTween = Str.create("destroyTween");

        public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
			// An entity that is no longer alive is only logged. Every step below is skipped,
			// including base.process.
			if (!entity.isAlive())
			{
				string entityName = "<unknown>";
				NameComponent nameC = entity.getComponent<NameComponent>(NameComponent.index);
				if (nameC != null)
				{
					entityName = nameC.Name.String;
				}
                string errorMsg = "trying to destroy not alive entity: " + entity.GetType() + " : " + entityName;
				Debug.LogError(errorMsg);
				return;
            }
			
			base.process (feature, entity, complete);


			// Delete from name mapping
			GameObjectDescriptorComponent goDesc = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			if (goDesc != null)
			{				
				// If the descriptor has a queue-for-work feature, work on this entity is cancelled
				// for that action's actor before the descriptor unbinds the entity.
				FeatureBase queueForWorkFeature = goDesc.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
				if (queueForWorkFeature != null)
				{
					QueueForWorkAction queueForWorkAction = queueForWorkFeature.getActionByType(SystemStrings.str_queueForWork)as QueueForWorkAction;
					if (queueForWorkAction != null)
					{
						UnitWorkQueue.cancelWorkOnItem(entity, queueForWorkAction.myActor);

					}
				}								
	            
				goDesc.myGameObjectDescriptor.unbind(entity);
			}


			NameComponent name = entity.getComponent<NameComponent>(NameComponent.index);
			if (name != null)
			{
				// The name is marked destroyed and removed from the name lookup at once. This
				// happens even when actual removal waits for an animation below.
				name.MarkedAsDestroyed = true;
				NameComponent.removeEntity (name.Name, entity);
			}


			if (myAnimation == "destroyTween")
			{
				ITween tween = TweenEffects.removeEntityEffect (entity, true);
				// Without a tween, the entity is removed immediately. With one, removal runs from
				// the tween's completion callback, and the tween is registered on the entity's
				// TweenComponent.
				if (tween != null)
				{
					tween.setTweenCompletedDelegate (()=> {
						doAction (entity);
					});
					tween.rewind ();
					TweenEngine.addTween (tween);
					entity.getComponent<TweenComponent> (TweenComponent.index).addTween (str_destroyTween, tween);
				}
				else
				{
					doAction(entity);
				}
			}
			else if (myAnimation == "out")
			{
				MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent> (MeshAnimatorComponent.index);
				animatorComponent.meshAnimator.stop (() => {
					doAction(entity);
				});
			}
			else
			{
				doAction(entity);
			}

            // Completion is signalled here, so in the "destroyTween" and "out" cases it can come
            // before the entity is actually removed.
            complete();
		}

        /// <summary>
        /// Applies any level-unloaded policies to the entity before removing it from the entity
        /// engine. A null entity does nothing.
        /// </summary>
        public void doAction(Entity entity)
        {
            if (entity != null)
            {
                LevelUnloadedPoliciesComponent levelUnloadedPolicies = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                if (levelUnloadedPolicies != null)
                {
                    levelUnloadedPolicies.apply((VersionedEntity)entity);
                }
                Core.entityEngine.removeEntity(entity);
            }
        }
    }

} // namespace ni.game.logic.actions
