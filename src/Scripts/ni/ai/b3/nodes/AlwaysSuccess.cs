/*
 * Decorator that runs an optional child node and reports Success once that child finishes,
 * whatever result the child returned.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class AlwaysSuccess : Node {
		private Node myContent;
		
		public AlwaysSuccess(Node node = null)
			: base("AlwaysSuccess") {
			myContent = node;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			// A non-Running childResult means the child already finished on an earlier call, so it
			// is not run again.
			if (myContent != null && childResult == NodeResult.Running) {
				blackboard.pushStackEntry(myContent);
				childResult = myContent.doJob(entity, blackboard, NodeResult.Running);
				if (childResult == NodeResult.Running) {
					return NodeResult.Running;
				}
				blackboard.popStackEntry(myContent);
			}
			return NodeResult.Success;
		}
	}
}
