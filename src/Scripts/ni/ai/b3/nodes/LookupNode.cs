/*
 * Resolves a node from a lookup table by key on every run and delegates to it, so whatever the
 * table holds at run time decides the behaviour.
 */
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3 {
	public class LookupNode : Node {
		private ILookupTable myLookupTable;
		private Str myKey;

		public LookupNode(ILookupTable lookupTable, Str key)
			: base("LookupNode") {
			myLookupTable = lookupTable;
			myKey = key;
		}
		
		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			Node node = myLookupTable.get(myKey);
			if (node != null) {
				return node.doJob(entity, blackboard, NodeResult.Running);
			}
			// A missing key yields Failure rather than an error.
			return NodeResult.Failure;
		}
	}
}
