using ni.ai.b3;
using ni.ee.components;

namespace ni.ee.ai
{
	// succeeds when the unit has come to the end of its path (or follows none)
	public class IfAtPlace : Node
	{
		public IfAtPlace()
			: base("IfAtPlace")
		{
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			PathFollowerComponent pathFollower = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
			if (pathFollower == null || !pathFollower.isFollowing)
			{
				return NodeResult.Success;
			}

			return NodeResult.Failure;
		}
	}
}
