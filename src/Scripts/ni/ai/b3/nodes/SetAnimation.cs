/*
 * Switches the entity's mesh animation sequence and always reports Success.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class SetAnimation : Node {
		private Str myAnimation;
		private bool myKeyForBlackboard;

		public SetAnimation(Str animation, bool keyForBlackboard = false)
			: base("SetAnimation") {
			myAnimation = animation;
			myKeyForBlackboard = keyForBlackboard;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			var animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

			// With no name, or with a blackboard key that holds no string, the animator falls back
			// to its default sequence.
			if (myAnimation != null) {
				// In key mode the stored name is a blackboard string key, and the string found
				// there is turned into a Str before use.
				if (myKeyForBlackboard) {
					var animation = blackboard.getStringVar(myAnimation);
			
					if (animation != null) {
						animatorComponent.meshAnimator.setSequence(Str.create(animation), false);
						
						return NodeResult.Success;
					}
				} else {
					animatorComponent.meshAnimator.setSequence(myAnimation, false);
					
					return NodeResult.Success;
				}		
			}

			animatorComponent.meshAnimator.setSequence(animatorComponent.meshAnimator.getDefaultSequence(), false);
			
			return NodeResult.Success;
		}
	}
}
