/*
 * Runs a condition node and then either a then-branch or an else-branch, keeping its progress in
 * the current blackboard stack entry so it can resume after a child returns Running.
 */
using ni.ee;
using ni.ee.components;
using UnityEngine;

namespace ni.ai.b3
{
	public class IfThenElse : NodeCollection
	{
		
		private Node myCondition;
		private Node myThen;
		private Node myElse;

		public IfThenElse(Node aCondition, Node aThen, Node anElse, Node result)
			: base("IfThenElse")
		{
			myCondition = aCondition;
			myThen = aThen;
			myElse = anElse;
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			Blackboard.StackEntry stackEntry = blackboard.getCurrentNode();
			
			// When resumed with a finished child that is not the condition, that child was a
			// branch, so the whole node is done and reports Success.
			if (childResult != NodeResult.Running && stackEntry.myNode != myCondition) {
				return NodeResult.Success;
			}
			
			if (stackEntry.myNode == null) {
				blackboard.pushStackEntry(myCondition);
				childResult = myCondition.doJob(entity, blackboard, NodeResult.Running);
				
				// Recording the condition before the Running check lets a later resume tell that
				// the finished child was the condition.
				stackEntry.myNode = myCondition;
				
				if (childResult == NodeResult.Running) {
					return NodeResult.Running;
				}
				
				blackboard.popStackEntry(myCondition);
			}
			
			if (stackEntry.myNode != null) {
				// Only Success picks the then-branch; Failure or any other result picks the
				// else-branch.
				if (childResult == NodeResult.Success) {
					blackboard.pushStackEntry(myThen);
					stackEntry.myNode = myThen;
					childResult = myThen.doJob(entity, blackboard, NodeResult.Running);
					
					if (childResult == NodeResult.Running) {
						return NodeResult.Running;
					}
					
					blackboard.popStackEntry(myThen);
				} else {
					blackboard.pushStackEntry(myElse);
					stackEntry.myNode = myElse;
					childResult = myElse.doJob(entity, blackboard, NodeResult.Running);
					
					if (childResult == NodeResult.Running) {
						return NodeResult.Running;
					}
					
					blackboard.popStackEntry(myElse);
				}
			}
			
			// Success is returned whichever branch ran and whatever that branch returned.
			return NodeResult.Success;
		}
	}
}
