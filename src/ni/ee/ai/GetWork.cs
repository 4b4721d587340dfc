using ni.ai.b3;
using ni.ee.components;
using ni.game.logic.workqueue;

namespace ni.ee.ai
{
	// takes the first work of the queue for the unit's role: the unit's brain is switched to the walk to it
	public class GetWork : Node
	{
		public GetWork()
			: base("GetWork")
		{
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			GameObjectDescriptorComponent descriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			if (descriptorComponent == null || descriptorComponent.myGameObjectDescriptor == null)
			{
				return NodeResult.Failure;
			}

			if (UnitWorkQueue.acceptWork(descriptorComponent.myGameObjectDescriptor.getRole(), entity))
			{
				return NodeResult.Success;
			}

			return NodeResult.Failure;
		}
	}
}
