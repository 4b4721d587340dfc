using ni.ai.b3;
using ni.ee.components;

namespace ni.ee.ai
{
	// succeeds when the unit's work is gone: cancelled by the player, or its object no longer exists
	public class IfWorkCancelled : Node
	{
		public IfWorkCancelled()
			: base("IfWorkCancelled")
		{
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			if (isCancelled(entity.getComponent<UnitWorkComponent>(UnitWorkComponent.index)))
			{
				return NodeResult.Success;
			}

			return NodeResult.Failure;
		}

		public static bool isCancelled(UnitWorkComponent unitWorkComponent)
		{
			return unitWorkComponent == null || unitWorkComponent.myIsCancelled || unitWorkComponent.myWorkRequest == null ||
			       unitWorkComponent.myWorkRequest.myEntity == null || !unitWorkComponent.myWorkRequest.myEntity.isAlive();
		}
	}
}
