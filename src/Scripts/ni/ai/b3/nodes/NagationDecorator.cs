/*
 * Swaps a child's Success and Failure, passing Running and any other result through unchanged.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class NegationDecorator : Node {
		private Node myNode;
		
		public NegationDecorator(Node node)
			: base("NegationDecorator") {
			myNode = node;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			// The child gets no stack entry of its own, so it shares the entry that is current for
			// this decorator.
			NodeResult result = myNode.doJob(entity, blackboard, NodeResult.Running);
			if (result == NodeResult.Success) {
				return NodeResult.Failure;
			} else if (result == NodeResult.Failure) {
				return NodeResult.Success;
			}
			return result;
		}
	}
}
