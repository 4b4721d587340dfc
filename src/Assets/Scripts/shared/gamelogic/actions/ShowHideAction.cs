/*
 * Activates or deactivates the entity's game object, then fires an event with the new visibility.
 * The show flag is set in the constructor and carried over by createInstance.
 */
using ni.utils.str;
using ni.serialization;
using ni.@async;
using ni.ee;
using ni.ee.components;
using UnityEngine;
using ni.events;
using ni.game.logic.features;

namespace ni.game.logic.actions
{
	public class ShowHideAction : ActionBase
	{
		private bool  				myShow;

		public ShowHideAction(bool show)
		{
			myShow = show;
		}
		
		public override ActionBase createInstance()
		{
			return new ShowHideAction(myShow);
		}
		
		public override void process( FeatureBase feature, VersionedEntity entity, VoidDelegate complete )
		{
			base.process( feature, entity, complete );
			TransformComponent transf = entity.getComponent<TransformComponent>( TransformComponent.index );
			// An entity without a transform skips the toggle but still fires the event, so
			// listeners hear of the request either way.
			if( transf != null )
			{
				transf.myTransform.gameObject.SetActive(myShow);
			}

			Core.eventRouter.fireEvent<EntityShowHideEvent>( new EntityShowHideEvent( entity, myShow));

			complete();
		}
	}

	public class EntityShowHideEvent: AbstractEvent
	{
		public Entity myEntity;
		public bool myIsShow;

		public EntityShowHideEvent(Entity entity, bool isShow)
		{
			myEntity = entity;
			myIsShow = isShow;
		}
	}
}
