/*
 * One action type covers two JSON action names. The stop name makes it stop the entity's mesh
 * animator, and any other name makes it play. Play completes at once. Stop completes only when the
 * animator reports the stop is done, and can first set the out length of the current sequence.
 */
using ni.utils.str;
using ni.serialization;
using ni.@async;
using ni.ee;
using ni.ee.components;
using UnityEngine;
using ni.animation;
using ni.game.gameresources.events;
using ni.events;
using ni.game.gameresources;
using ni.utils.math;
using ni.animation.mesh;
using ni.game.logic.features;
namespace ni.game.logic.actions
{
	public class StopMeshAnimator: ActionBase
	{
		private int							myOutLength;
		private bool						myIsPlay;

		public StopMeshAnimator()
		{
		}
		
		public override ActionBase createInstance()
		{
			return new StopMeshAnimator();
		}

		public override void loadFromJson( JsonSerializer json )
		{
			base.loadFromJson( json );
			myOutLength = json.getInt( "outLength", 0 );
			// Any value other than the stop name, including a missing one, selects play.
			if( json.getStr( "action") == SystemStrings.str_stopMeshAnimator)
			{
				myIsPlay = false;
			}
			else 
			{
				myIsPlay = true;
			}
		}

		public override void process( FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process( feature, entity, complete );	
			
			MeshAnimatorComponent animatorComponent = entity.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.index );

			if (myIsPlay)
			{
				animatorComponent.meshAnimator.play();
				complete();
			}
			else 
			{
				// Zero leaves the current sequence's own out length unchanged.
				if (myOutLength != 0)
				{
					animatorComponent.meshAnimator.setOutSequenceLength(animatorComponent.meshAnimator.getCurrentSequenceName(), myOutLength);
				}
				// Completion waits for the animator callback, so later actions run only after the
				// stop finishes.
				animatorComponent.meshAnimator.stop(delegate
				                   {
						complete();
				});
			}

		}
	}
}
