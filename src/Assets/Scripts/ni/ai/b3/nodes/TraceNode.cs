/*
 * Leaf node that writes its fixed message to the Unity log and always succeeds, ignoring entity,
 * blackboard and child result.
 */
using ni.ee;

namespace ni.ai.b3.nodes {
	public class TraceNode : Node {
		private string myText;

		public TraceNode(string message) : base("TraceNode") {
			myText = message;
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard,
		                                 NodeResult childResult = NodeResult.Running) {
			UnityEngine.Debug.Log(myText);
			return NodeResult.Success;
		}
	}
}
