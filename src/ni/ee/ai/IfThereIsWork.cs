using ni.ai.b3;
using ni.ee.components;
using ni.game.logic.workqueue;
using ni.utils.str;

namespace ni.ee.ai
{
	// succeeds when the queue holds work for the unit's role that this unit may take: a unit that walks back
	// with the result of its work ("bag") must bring it to its base first
	public class IfThereIsWork : Node
	{
		private const string RESULT_BAG = "bag";

		public IfThereIsWork()
			: base("IfThereIsWork")
		{
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			GameObjectDescriptorComponent descriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			if (descriptorComponent == null || descriptorComponent.myGameObjectDescriptor == null)
			{
				return NodeResult.Failure;
			}

			if (isCarryingResult(entity))
			{
				return NodeResult.Failure;
			}

			Str role = descriptorComponent.myGameObjectDescriptor.getRole();
			if (UnitWorkQueue.isThereWork(role) && UnitWorkQueue.canGetWork(role, entity))
			{
				return NodeResult.Success;
			}

			return NodeResult.Failure;
		}

		public static bool isCarryingResult(VersionedEntity entity)
		{
			UnitWorkComponent unitWorkComponent = entity.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
			return unitWorkComponent != null && unitWorkComponent.myWorkRequest != null && !unitWorkComponent.myIsCancelled &&
			       unitWorkComponent.myWorkRequest.myQueueForWorkAction.myResult == RESULT_BAG;
		}
	}
}
