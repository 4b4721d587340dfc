/*
 * Passes a fixed signal string to the blackboard's signal delegate and succeeds, whether or not a
 * delegate is set.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class SignalActor : Node {

		private string mySignal;
		
		public SignalActor(string signal)
			: base("SignalActor") {
			mySignal = signal;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			blackboard.fireSignal (mySignal);
			
			return NodeResult.Success;
		}
	}
}
