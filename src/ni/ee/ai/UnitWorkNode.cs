/*
 * Drives one unit's share of a queued work. The first call starts the work. Each later call adds
 * the frame's progress to a fraction kept on this node's blackboard entry, and when the fraction
 * reaches 1 the unit's finish is counted. All units on the same work request share one WorkState,
 * kept in a static dictionary keyed by the request, which holds the finished count and a single
 * progress bar over the target. The first unit to start creates the state. It is removed when the
 * last needed unit finishes or when the work is cancelled, and all states are dropped when a level
 * unloads.
 */
using System.Collections.Generic;
using ni.ai.b3;
using ni.animation.mesh;
using ni.ee.components;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.time;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.ee.ai
{
	// the unit works on the object of its work request for the action's time (in milliseconds, shortened by the
	// unit's job speed); the work is done when as many units as the work needs have finished it: then the check
	// mark goes, the "workCompleted" features act on the unit and on the object, and the object's "returnedToBase"
	// feature goes with the unit to its base. Fails when the work is cancelled meanwhile
	public class UnitWorkNode : Node
	{
		private const string PROGRESS_BAR_RESOURCE = "UnitWorkProgressBarControl";

		// what the units working on one object share
		private class WorkState
		{
			public int myFinished;
			public ProgressBarControl myProgressBar;
		}

		/// <summary>
		/// Keyed by the request object itself, so only units holding the same AddEntityToQueueEvent
		/// share a state; being static, entries stay until they are removed or a level unloads.
		/// </summary>
		private static Dictionary<AddEntityToQueueEvent, WorkState> myWorkStates = new Dictionary<AddEntityToQueueEvent, WorkState>();

		static UnitWorkNode()
		{
			// On level unload every shared progress bar goes back to the pool and all states are
			// dropped, so no state is carried into the next level.
			Core.eventRouter.registerListener<LevelUnLoadedEvent>((LevelUnLoadedEvent evt) =>
			{
				foreach (WorkState state in myWorkStates.Values)
				{
					removeProgressBar(state);
				}
				myWorkStates.Clear();
			}, false);
		}

		public UnitWorkNode()
			: base("UnitWorkNode")
		{
		}

		public override NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			UnitWorkComponent unitWorkComponent = entity.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
			// On cancel, the shared state and its bar are removed before failing, for every unit
			// on that request and not just this one.
			if (IfWorkCancelled.isCancelled(unitWorkComponent))
			{
				if (unitWorkComponent != null && unitWorkComponent.myWorkRequest != null)
				{
					removeWorkState(unitWorkComponent.myWorkRequest);
				}
				return NodeResult.Failure;
			}

			AddEntityToQueueEvent workRequest = unitWorkComponent.myWorkRequest;
			QueueForWorkAction action = workRequest.myQueueForWorkAction;
			Blackboard.StackEntry entry = blackboard.getCurrentNode();

			// myInt marks that this unit has started the work, and myFloat holds its progress from
			// 0 to 1; both live on this node's blackboard entry, so each unit keeps its own.
			if (entry.myInt == 0)
			{
				entry.myInt = 1;
				entry.myFloat = 0;
				startWork(entity, workRequest);
			}

			// myWorkTime is in milliseconds. Example: 2000 ms gives 2 s, and with a speed
			// coefficient of 1 and 0.5 s frames progress grows by 0.25 per call, reaching 1 on the
			// fourth call; a coefficient of 2 halves that. A time of zero or below finishes on the
			// first call.
			float workTime = action.myWorkTime / 1000.0f;
			if (workTime > 0)
			{
				entry.myFloat += getDeltaTime(entity) * unitWorkComponent.myJobSpeedCoeff() / workTime;
			}
			else
			{
				entry.myFloat = 1;
			}

			WorkState state = getWorkState(workRequest, false);
			if (state != null && state.myProgressBar != null)
			{
				// The single shared bar shows the progress of whichever unit ran last, clamped to
				// 1.
				state.myProgressBar.setValue(Mathf.Min(entry.myFloat, 1.0f), false);
			}

			if (entry.myFloat < 1)
			{
				return NodeResult.Running;
			}

			finishWork(entity, unitWorkComponent);
			return NodeResult.Success;
		}

		/// <summary>
		/// The worker-side actions run for every unit that starts. The target-side actions and the
		/// progress bar are done only by the first unit, the one that finds no state yet.
		/// </summary>
		private static void startWork(VersionedEntity entity, AddEntityToQueueEvent workRequest)
		{
			QueueForWorkAction action = workRequest.myQueueForWorkAction;
			if (!Str.isNullOrEmpty(action.myActorSequence))
			{
				MeshAnimator meshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
				meshAnimator.setSequence(action.myActorSequence, false);
			}

			QueueForWorkFeature feature = workRequest.myQueueForWorkFeature;
			if (feature != null)
			{
				feature.doActionsBeforeWorkWorker(entity);
			}

			if (getWorkState(workRequest, false) == null)
			{
				WorkState state = getWorkState(workRequest, true);
				if (feature != null)
				{
					feature.doActionsBeforeWorkTarget(workRequest.myEntity);
					if (feature.isProgressBarVisible())
					{
						state.myProgressBar = createProgressBar(workRequest.myEntity);
					}
				}
			}
		}

		/// <summary>
		/// Counts this unit's finish and returns early until as many units as the feature asks for
		/// have finished, or 1 when there is no feature. Example: with 3 workers, the first two
		/// calls only raise myFinished to 1 and 2, and the third completes the work.
		/// </summary>
		private static void finishWork(VersionedEntity entity, UnitWorkComponent unitWorkComponent)
		{
			AddEntityToQueueEvent workRequest = unitWorkComponent.myWorkRequest;
			QueueForWorkAction action = workRequest.myQueueForWorkAction;
			if (!Str.isNullOrEmpty(action.myActorSequenceOnFinish))
			{
				MeshAnimator meshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
				meshAnimator.setSequence(action.myActorSequenceOnFinish, false);
			}

			QueueForWorkFeature feature = workRequest.myQueueForWorkFeature;
			WorkState state = getWorkState(workRequest, true);
			state.myFinished++;
			int workersAmount = feature != null ? feature.getWorkersAmount() : 1;
			if (state.myFinished < workersAmount)
			{
				return;
			}

			// The state goes before the completion actions run, so a later start on the same
			// request begins with a fresh count.
			removeWorkState(workRequest);

			VersionedEntity target = workRequest.myEntity;
			UnitWorkQueue.removeCheckMark(target);
			BlackboardComponent targetBlackboard = target.getComponent<BlackboardComponent>(BlackboardComponent.index);
			if (targetBlackboard != null)
			{
				targetBlackboard.myBlackboard[SystemStrings.str_acceptedForWork] = null;
			}

			GameObjectDescriptorComponent targetDescriptor = unitWorkComponent.myGameObjectDescriptorComponent;
			// The work feature's own returnedToBase feature wins; the descriptor kept in the
			// unit's work component is the fallback. The same order applies to workCompleted
			// below.
			FeatureBase returnedToBase = feature != null ? feature.getReturnedToBaseFeature() : null;
			if (returnedToBase == null && targetDescriptor != null && targetDescriptor.myGameObjectDescriptor != null)
			{
				returnedToBase = targetDescriptor.myGameObjectDescriptor.getFeature(SystemStrings.str_returnedToBase);
			}
			if (returnedToBase != null)
			{
				BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
				blackboardComponent.myBlackboard[SystemStrings.str_returnedToBase] = returnedToBase;
			}

			if (feature != null && feature.getWorkCompletedWorkerFeature() != null)
			{
				feature.getWorkCompletedWorkerFeature().doActions(entity);
			}

			FeatureBase workCompleted = feature != null ? feature.getWorkCompletedFeature() : null;
			if (workCompleted == null && targetDescriptor != null && targetDescriptor.myGameObjectDescriptor != null)
			{
				workCompleted = targetDescriptor.myGameObjectDescriptor.getFeature(SystemStrings.str_workCompleted);
			}
			// The target's completion actions run only while the target entity is still alive.
			if (workCompleted != null && target.isAlive())
			{
				workCompleted.doActions(target);
			}
		}

		/// <summary>
		/// Without create, a missing request gives null; with create, a new state is made and
		/// stored.
		/// </summary>
		private static WorkState getWorkState(AddEntityToQueueEvent workRequest, bool create)
		{
			WorkState state;
			if (!myWorkStates.TryGetValue(workRequest, out state) && create)
			{
				state = new WorkState();
				myWorkStates.Add(workRequest, state);
			}
			return state;
		}

		private static void removeWorkState(AddEntityToQueueEvent workRequest)
		{
			WorkState state = getWorkState(workRequest, false);
			if (state == null)
			{
				return;
			}

			myWorkStates.Remove(workRequest);
			removeProgressBar(state);
		}

		/// <summary>
		/// Deactivates the bar, restores its alpha to 1 and returns it to the pool, then drops the
		/// reference so the same bar is never pushed twice.
		/// </summary>
		private static void removeProgressBar(WorkState state)
		{
			if (state.myProgressBar != null)
			{
				state.myProgressBar.setActive(false);
				state.myProgressBar.setAlpha(1.0f);
				ProgressBarControl.pushToPool(state.myProgressBar);
				state.myProgressBar = null;
			}
		}

		private static ProgressBarControl createProgressBar(VersionedEntity target)
		{
			ProgressBarControl progressBar = ProgressBarControl.getFromPool(PROGRESS_BAR_RESOURCE);
			progressBar.setActive(true);
			progressBar.setValue(0, true);

			TransformDataComponent transformData = target.getComponent<TransformDataComponent>(TransformDataComponent.index);
			// The bar sits over the target's x and y, both rounded to two digits, raised by 0.08
			// and placed at a fixed z.
			progressBar.transform.position = new Vector3(NIMathUtils.roundXdigits(transformData.x, 2),
				NIMathUtils.roundXdigits(transformData.y, 2) + 0.08f, 650.0f);
			return progressBar;
		}

		private static float getDeltaTime(VersionedEntity entity)
		{
			TimeManagerComponent timeManagerComponent = entity.getComponent<TimeManagerComponent>(TimeManagerComponent.index);
			// A unit without a TimeManagerComponent uses gameplay time.
			return TimeManager.getDeltaTime(timeManagerComponent == null || timeManagerComponent.gameplayTime);
		}
	}
}
