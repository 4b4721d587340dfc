/*
 * Runs its content node repeatedly under a fresh stack entry and succeeds after a set number of
 * completed runs.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.str;

namespace ni.ai.b3 {
	public class Repeater : Node {
		private Node myContent;
		private int myCount;
		
		public Repeater(Node content, int count)
			: base("Repeater") {
			myContent = content;
			myCount = count;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			// Read before the push, so this is the repeater's own entry, where myInt counts
			// completed runs; after the push the current entry belongs to the content.
			Blackboard.StackEntry entry = blackboard.getCurrentNode();
			
			blackboard.pushStackEntry(myContent);
			NodeResult result = myContent.doJob(entity, blackboard, NodeResult.Running);
			
			// A count of -1 repeats forever: the result is ignored and the content entry stays on
			// the stack.
			if (myCount == -1) {
				return NodeResult.Running;
			}
			
			if (result != NodeResult.Running) {
				entry.myInt++;
				blackboard.popStackEntry(myContent);
			}
			
			// With count 3, the third finished run makes myInt 3 and returns Success.
			if (entry.myInt == myCount) {
				return NodeResult.Success;
			}
			
			return NodeResult.Running;
		}
	}
}
