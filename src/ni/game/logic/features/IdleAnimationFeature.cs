/*
 * Plays extra idle animations on an entity at random intervals, each one only while the base
 * animation is showing. bind starts one self-repeating job chain per configured animation, and
 * each job is kept on the entity's blackboard under that animation's id. unbind cancels and
 * removes these jobs, which is what stops the chains.
 */
using ni.algo.collection;
using ni.animation.mesh;
using ni.async;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.serialization;
using ni.utils.str;
using ni.game.logic.features;
using UnityEngine;

namespace ni.game.logic.features
{
	public class IdleAnimationFeature : FeatureBase
	{
		public class Animation
		{
			public Str name;
			public Str animId;
			public int rMin;
			public int rMax;
		}


		private Str myBaseAnimation = null;
		private AutoArray<Animation> myAnimations = new AutoArray<Animation>();

		public IdleAnimationFeature()
		{
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myBaseAnimation = json.getStr("base");
			
			JsonSerializer.Array arr = json.getArray("animations");
			if (arr != null)
			{
				for (int i = 0; i < arr.size(); i++)
				{
					JsonSerializer a = arr.getItem(i);
					Animation aItem = new Animation();
					// The id comes from the list index, so the third entry gets "idleAnim.2". Ids
					// are therefore unique within one feature, and each id keys both the job name
					// and its blackboard slot.
					aItem.animId = Str.create("idleAnim." + i);
					aItem.name = a.getStr("name");
					aItem.rMin = a.getInt("randMin", 0);
					aItem.rMax = a.getInt("randMax", 0);

					myAnimations.add(aItem);
				}
			}
		}

		private void queue(VersionedEntity entity, MeshAnimatorComponent mac, Animation animation, BlackboardComponent bbc)
		{
			FunctionJob job =
				Core.gameplayProcessor.randomQueueJob(animation.rMin, animation.rMax,
					() =>
					{
						if (mac.meshAnimator.getCurrentSequenceName() ==
						    myBaseAnimation) //не проигрываем анимации когда играем другую
						{
							mac.meshAnimator.setSequence(animation.name, false);
							// After the extra animation ends, the hook switches back to the base
							// sequence, so the check above passes again on the next run.
							mac.meshAnimator.setEndAnimationHook(() =>
							{
								mac.meshAnimator.setSequence(myBaseAnimation, false);
							});
						}

						// Requeuing from inside the job keeps the chain going with a fresh random
						// delay until unbind cancels it.
						queue(entity, mac, animation, bbc);
					}, animation.animId.String);

			// Cancelling the job already stored under this id keeps a second bind from running two
			// chains for the same animation.
			FunctionJob oldJob = bbc.myBlackboard[animation.animId] as FunctionJob;
			if (oldJob != null)
			{
				Core.gameplayProcessor.cancelJob(oldJob);
			}

			bbc.myBlackboard[animation.animId] = job;
		}

		public override void bind(VersionedEntity entity)
		{
			base.bind(entity);
			MeshAnimatorComponent mac =
				entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			BlackboardComponent bbc =
				entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			
			for (int i = 0; i < myAnimations.size(); i++)
			{
				Animation animation = myAnimations[i];
				queue(entity, mac, animation, bbc);
			}
		}

		public override void unbind(VersionedEntity entity)
		{
			BlackboardComponent bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			for (int i = 0; i < myAnimations.size(); i++)
			{
				Animation animation = myAnimations[i];
				FunctionJob j;
				if ((j = (bbc.myBlackboard[animation.animId] as FunctionJob)) != null)
				{
					Core.gameplayProcessor.cancelJob(j);
					bbc.myBlackboard.Remove(animation.animId);
				}
			}

			base.unbind(entity);
		}
	}
}
