/*
 * Does nothing and reports Success at once, so any parent moves straight on.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3 {
	public class IdleNode : Node {

		public IdleNode()
			: base("IdleNode") {
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			return NodeResult.Success;
		}
		
	}
}
