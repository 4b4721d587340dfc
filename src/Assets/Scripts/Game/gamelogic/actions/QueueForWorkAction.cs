/*
 * Adds an entity to a work queue by firing an event that carries the queue feature, this action
 * and the entity. It then makes the entity right-clickable, and a right click cancels the work.
 * The click handler also fires action events tagged with the entity's serializer type and name. It
 * clears itself, so it reacts to one click only. The configuration read from JSON travels with
 * this action inside the queue event.
 */
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.gameresources.events;
using ni.utils.str;
using ni.serialization;
using ni.@async;
using UnityEngine;
namespace ni.game.logic.actions
{
	public class QueueForWorkAction : ActionBase
	{
		public Str 							myActor;
		public Str 							myActorRunSequence;
		public Str 							myActorSequence;
		public Str 							myActorSequenceOnFinish;
		public int 							myWorkTime;
		public string 						myResult;
		
		public QueueForWorkAction()
		{
		}

		/// <summary>
		/// The new instance is blank, because configured fields are not copied. Its values come
		/// only from loadFromJson.
		/// </summary>
		public override ActionBase createInstance()
		{
			return new QueueForWorkAction();
		}

		public override void loadFromJson( JsonSerializer json )
		{
			base.loadFromJson( json );
			myActor = json.getStr( "actor");
			myActorRunSequence = json.getStr( "actorRunSequence");
			myActorSequence = json.getStr( "actorSequence");
			myActorSequenceOnFinish = json.getStr( "actorSequenceOnFinish");
			myWorkTime = json.getInt( "time" );
			// A missing "result" key gives an empty string rather than null.
			myResult = json.getString( "result", string.Empty );
		}

		public override void process( FeatureBase feature, VersionedEntity entityToWorkOn, VoidDelegate complete)
		{
			base.process( feature, entityToWorkOn, complete );
			// The feature is cast with as, so a feature of any other type reaches the event as
			// null.
			Core.eventRouter.fireEvent<AddEntityToQueueEvent>( new AddEntityToQueueEvent( feature as QueueForWorkFeature, this, entityToWorkOn ) );
			MeshAnimatorComponent meshComp = entityToWorkOn.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.index );
			MeshAnimator animator = meshComp.meshAnimator;
			animator.addCollider( null );
			animator.setRBClickListener( delegate 
			{
				Core.eventRouter.fireEvent<CancelWorkOnItemEvent>( new CancelWorkOnItemEvent( this, entityToWorkOn ) );

				SerializerComponent serializerComp = entityToWorkOn.getComponent<SerializerComponent>( SerializerComponent.index );
				if( serializerComp != null && !Str.isNullOrEmpty( serializerComp.mySerializer.getObjectType() ) )
				{
					Core.eventRouter.fireEvent<ActionEvent>( new ActionEvent( "RbuttonClick:EntityWithType_" + serializerComp.mySerializer.getObjectType() ) );
				}

				NameComponent nameComp = entityToWorkOn.getComponent<NameComponent>( NameComponent.index );
				if( nameComp != null && !Str.isNullOrEmpty( nameComp.Name ) )
				{
					Core.eventRouter.fireEvent<ActionEvent>( new ActionEvent( "RbuttonClick:EntityWithName_" + nameComp.Name ) );
				}

				// Clearing the listener from inside itself means one click cancels once. Later
				// clicks do nothing until process runs again.
				animator.setRBClickListener( null);
				return;
			}
				 );

			// complete is called at once. Queueing and cancelling happen later through the events
			// fired above.
			complete();
		}
	}
}
