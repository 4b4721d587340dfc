/*
 * Picks the base this unit returns to and fills the path follower with the positions along the
 * spot-graph path to it. When there is a path, it starts the run animation. The node returns
 * Success in a single call whether or not a path was found, because the walk itself is left to the
 * path follower. Unless the unit carries a "bag" result, it is handed back to the work queue as
 * free.
 */
using System.Collections.Generic;
using ni.ai.b3;
using ni.algo.graph;
using ni.animation.mesh;
using ni.ee.components;
using ni.game.logic;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.utils.str;

namespace ni.ee.ai
{
	// sends the unit along the spot graph back to its base; a unit that brings nothing back is free for new work
	// on its way
	public class ReturnToBaseNode : Node
	{
		public ReturnToBaseNode()
			: base("ReturnToBaseNode")
		{
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			GameObjectDescriptorComponent descriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			UnitWorkComponent unitWorkComponent = entity.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
			PathFollowerComponent pathFollower = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
			Str role = descriptorComponent.myGameObjectDescriptor.getRole();

			// The base stored in the unit's work component comes first; if there is none, the
			// first base the queue lists for the role is used.
			WorkerBaseFeature workerBase = unitWorkComponent != null ? unitWorkComponent.myWorkerBaseFeature : null;
			if (workerBase == null)
			{
				List<WorkerBaseFeature> workerBases = UnitWorkQueue.getWorkerBases(role);
				if (workerBases != null && workerBases.Count > 0)
				{
					workerBase = workerBases[0];
				}
			}

			pathFollower._sys_reset();
			if (workerBase != null && workerBase.myWorkerBaseEntity != null && workerBase.myWorkerBaseEntity.isAlive())
			{
				List<Node<SpotNode>> path = WorkerBaseFeature.findPath(entity, workerBase.myWorkerBaseEntity, true);
				if (path != null)
				{
					for (int i = 0; i < path.Count; i++)
					{
						pathFollower.myCheckpoints.Add(path[i].getValue().myPosition);
					}
				}
			}
			// The follower walks only when at least one checkpoint is set; a dead base, no base at
			// all or no path adds none.
			pathFollower.isFollowing = pathFollower.myCheckpoints.Count > 0;

			if (pathFollower.isFollowing)
			{
				MeshAnimator meshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
				Str runSequence = null;
				if (unitWorkComponent != null && unitWorkComponent.myWorkRequest != null)
				{
					runSequence = unitWorkComponent.myWorkRequest.myQueueForWorkAction.myActorRunSequence;
				}
				// The work action's own run sequence is used when it is set; a missing or empty
				// one falls back to the default run0 sequence.
				meshAnimator.setSequence(Str.isNullOrEmpty(runSequence) ? SystemStrings.str_run0 : runSequence, false);
			}

			// A unit carrying a "bag" stays bound to its work until it parks at its base; any
			// other unit may be given new work while still walking.
			if (!IfThereIsWork.isCarryingResult(entity))
			{
				UnitWorkQueue.freeWorker(role, entity);
			}

			return NodeResult.Success;
		}
	}
}
