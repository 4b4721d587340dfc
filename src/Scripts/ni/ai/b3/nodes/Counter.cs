/*
 * Stays Running while it counts its calls in the current stack entry, then succeeds.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class Counter : Node {
		private int myCount;
		
		public Counter(int count)
			: base("Counter") {
			myCount = count;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			Blackboard.StackEntry entry = blackboard.getCurrentNode();
			
			// With count 2 the first two calls return Running and the third returns Success; a
			// count of zero or less succeeds at once.
			if (entry.myInt < myCount) {
				entry.myInt++;
				return NodeResult.Running;
			}
			
			return NodeResult.Success;
		}
	}
}
