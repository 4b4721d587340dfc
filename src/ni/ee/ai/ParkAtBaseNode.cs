using ni.ai.b3;
using ni.game.logic.workqueue;

namespace ni.ee.ai
{
	// the unit is back: it parks at its base (and hands over what it brought)
	public class ParkAtBaseNode : Node
	{
		public ParkAtBaseNode()
			: base("ParkAtBaseNode")
		{
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			UnitWorkQueue.parkWorkerAtBase(entity);
			return NodeResult.Success;
		}
	}
}
