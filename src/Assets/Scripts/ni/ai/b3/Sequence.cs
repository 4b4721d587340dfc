/*
 * Runs child nodes in order until one fails, keeping the child list and current index in the
 * blackboard's current stack entry so a Running child can be resumed when the caller later passes
 * back that child's result.
 */
using System.Collections.Generic;
using ni.ee;

namespace ni.ai.b3 {
	public class Sequence : NodeCollection {
		public Sequence(string name) : base(name) {}

		public Sequence(string name, Node[] nodes) : base(name, nodes) {}

		public Sequence(string name, List<Node> nodes) : base(name, nodes) {}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard,
		                                 NodeResult childResult = NodeResult.Running) {
			Blackboard.StackEntry currentEntry = blackboard.getCurrentNode();
			// The child list is copied into the entry only on first entry; a null list marks a
			// fresh start at index 0.
			if (currentEntry.myNodes == null) {
				currentEntry.myNodes = getNodes();
				currentEntry.myInt = 0;
			}

			if (childResult == NodeResult.Failure) {
				return NodeResult.Failure;
			}

			if (childResult == NodeResult.Success) {
				currentEntry.myInt += 1;
			}
			
			List<Node> nodes = currentEntry.myNodes;
			for (int i = currentEntry.myInt; i < nodes.Count; i++) {
				currentEntry.myInt = i;
				
				Node node = nodes[i];
				blackboard.pushStackEntry(node);
				NodeResult result = node.doJob(entity, blackboard, NodeResult.Running);
				// A running child stays pushed on the stack, while success or failure pops it.
				if (result == NodeResult.Running) {
					return NodeResult.Running;
				}

				if (result == NodeResult.Failure) {
					blackboard.popStackEntry(node);
					return NodeResult.Failure;
				}
				
				blackboard.popStackEntry(node);
			}
			return NodeResult.Success;
		}
	}
}
