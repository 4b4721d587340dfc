/*
 * Condition node that maps the named blackboard bool variable to Success when true and Failure
 * otherwise, never Running.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class IfBoolVar : Node {
		private Str myName;
		
		public IfBoolVar(Str name)
			: base("IfBoolVar") {
			myName = name;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			// No child is run, so childResult is ignored.
			if (blackboard.getBoolVar(myName)) {
				return NodeResult.Success;
			}
			
			return NodeResult.Failure;
		}
	}
}
