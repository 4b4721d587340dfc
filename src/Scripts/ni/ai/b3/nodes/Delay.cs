/*
 * Waits a fixed real time before succeeding, or succeeds early once an optional node reports
 * Success.
 */
using ni.ee;
using ni.ee.components;
using ni.time;
using ni.utils.debug;
using ni.utils.str;
using UnityEngine;

namespace ni.ai.b3.nodes {
	public class Delay : Node {

		private float myDelay;
		private Node myNode;

		public Delay(int millisecs, Node tillSuccess = null)
			: base("Delay") {
			// Milliseconds become seconds, so 1500 gives 1.5.
			myDelay = millisecs / 1000.0f;
			myNode = tillSuccess;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			if (myNode != null && myNode.doJob(entity, blackboard, childResult) == NodeResult.Success) {
				return NodeResult.Success;
			}

			Blackboard.StackEntry entry = blackboard.getCurrentNode();
			
			// A zero deadline marks the first call for this stack entry, so the end time is fixed
			// then and kept across later calls.
			if (entry.myFloat == 0) {
				entry.myFloat = TimeManager.getRealtimeSinceStartup(true) + myDelay;
			}
			
			if (TimeManager.getRealtimeSinceStartup(true) < entry.myFloat) {
				return NodeResult.Running;
			}
			
			return NodeResult.Success;
		}
	}
}
