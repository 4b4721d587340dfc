/*
 * Writes a fixed flag into the blackboard and succeeds at once; writing false removes the name,
 * which reads the same as never setting it.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class SetBoolVar : Node {
		private Str myName;
		private bool myValue;

		public SetBoolVar(Str name, bool value)
			: base("SetBoolVar") {
			myName = name;
			myValue = value;
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			blackboard.setBoolVar(myName, myValue);
			
			return NodeResult.Success;
		}
	}
}
