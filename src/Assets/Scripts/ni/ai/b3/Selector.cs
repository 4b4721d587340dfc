/*
 * Runs child nodes in order until one succeeds. The child list and current index live in the
 * blackboard's current stack entry, so a call that stopped on a running child resumes at that
 * child.
 */
using System.Collections.Generic;
using ni.ee;

namespace ni.ai.b3 {
	public class Selector : NodeCollection {
		public Selector(string name) : base(name) {}

		public Selector(string name, Node[] nodes) : base(name, nodes) {}

		public Selector(string name, List<Node> nodes) : base(name, nodes) {}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard,
		                                 NodeResult childResult = NodeResult.Running) {
			Blackboard.StackEntry currentEntry = blackboard.getCurrentNode();
			// On the first call for this entry, take the children and start at index 0.
			if (currentEntry.myNodes == null) {
				currentEntry.myNodes = getNodes();
				currentEntry.myInt = 0;
			}

			if (childResult == NodeResult.Success) {
				return NodeResult.Success;
			}

			if (childResult == NodeResult.Failure) {
				currentEntry.myInt += 1;
			}
		
			List<Node> nodes = currentEntry.myNodes;
			for (int i = currentEntry.myInt; i < nodes.Count; i++) {
				currentEntry.myInt = i;
				
				Node node = nodes[i];
				blackboard.pushStackEntry(node);
				NodeResult result = node.doJob(entity, blackboard, NodeResult.Running);
				// The child's entry stays pushed and myInt stays on it, so a later Failure moves
				// to the next child.
				if (result == NodeResult.Running) {
					return NodeResult.Running;
				}

				if (result == NodeResult.Success) {
					blackboard.popStackEntry(node);
					return NodeResult.Success;
				}
				
				blackboard.popStackEntry(node);
			}
			return NodeResult.Failure;
		}
	}
}
