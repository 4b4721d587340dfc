/*
 * Configures queuing an entity for work. loadFromJson reads three action lists and three optional
 * nested features, which the getters expose and the doActions methods run. In bind, an entity that
 * holds a QueueForWorkAction and shows a select-area animation gets a queued job. That job picks
 * the idle sequence according to whether a worker can reach the entity, and it is cancelled
 * through the unbinder registered for this feature on the entity's descriptor.
 */
using System;
using System.Collections.Generic;
using ni.algo.collection;
using ni.algo.graph;
using ni.animation.mesh;
using ni.async;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.features
{
	public class QueueForWorkFeature : FeatureBase
	{
		private AutoArray<ActionBase> myActionsBeforeWorkWorker = new AutoArray<ActionBase>();
		private AutoArray<ActionBase> myActionsBeforeWorkTarget = new AutoArray<ActionBase>();
		private AutoArray<ActionBase> myCannotQueueActions = new AutoArray<ActionBase>();
	
		private FeatureBase myWorkCompletedWorkerFeature;
		private FeatureBase myWorkCompletedFeature;
		private FeatureBase myReturnedToBaseFeature;
	
		private bool myShowProgressBar = false;
	
		public QueueForWorkFeature()
		{
		}
	
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			// Each action list is built through ActionFabric in JSON order and stays empty when
			// its array is absent.
			JsonSerializer.Array arr = json.getArray("actionsBeforeWorkWorker");
			if (arr != null)
			{
				for (int i = 0; i < arr.size(); i++)
				{
					JsonSerializer a = arr.getItem(i);
					myActionsBeforeWorkWorker.add(ActionFabric.loadFromJson(a));
				}
			}
			
			arr = json.getArray("actionsBeforeWorkTarget");
			if (arr != null)
			{
				for (int i = 0; i < arr.size(); i++)
				{
					JsonSerializer a = arr.getItem(i);
					myActionsBeforeWorkTarget.add(ActionFabric.loadFromJson(a));
				}
			}
			
			arr = json.getArray("cannotQueueActions");
			if (arr != null)
			{
				for (int i = 0; i < arr.size(); i++)
				{
					JsonSerializer a = arr.getItem(i);
					myCannotQueueActions.add(ActionFabric.loadFromJson(a));
				}
			}
			
			// The progress bar shows unless "hideProgressBar" is set to true.
			myShowProgressBar = !json.getBool("hideProgressBar");
			// Each completion feature is built through FeatureFabric and stays null when its
			// object is absent, so callers of the getters must handle null.
			JsonSerializer workCompletedWorkerJsonObject = json.getObject("workCompletedWorker");
			if (workCompletedWorkerJsonObject != null)
			{
				myWorkCompletedWorkerFeature = FeatureFabric.loadFromJson(workCompletedWorkerJsonObject);
			}  
			
			JsonSerializer workCompletedJsonObject = json.getObject("workCompleted");
			if (workCompletedJsonObject != null)
			{
				myWorkCompletedFeature = FeatureFabric.loadFromJson(workCompletedJsonObject);
			}  
			
			JsonSerializer returnedToBaseJsonObject = json.getObject("returnedToBase");
			if (returnedToBaseJsonObject != null)
			{
				myReturnedToBaseFeature = FeatureFabric.loadFromJson(returnedToBaseJsonObject);
			}  
		}
	
		public FeatureBase getWorkCompletedWorkerFeature()
		{
			return myWorkCompletedWorkerFeature;
		}

		public FeatureBase getWorkCompletedFeature()
		{
			return myWorkCompletedFeature;
		}

		public FeatureBase getReturnedToBaseFeature()
		{
			return myReturnedToBaseFeature;
		}
	
		public bool isProgressBarVisible()
		{
			return myShowProgressBar;
		}
	
		public override void bind(VersionedEntity entity)
		{
			base.bind(entity);
			MeshAnimator entityMeshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
			Str currentAnimationName = entityMeshAnimator.getName();
			// Nothing is scheduled unless the entity has a QueueForWorkAction and its mesh
			// animator's name is one of the two select-area names.
			if (getActionByType(SystemStrings.str_queueForWork) is QueueForWorkAction action)
			{
				if (currentAnimationName == SystemStrings.str_selectarea || currentAnimationName == SystemStrings.str_selectareaSmall)
				{
					GameObjectDescriptorComponent descriptorComponent =
						entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
					FunctionJob job = Core.gameplayProcessor.queueJob(100, (() =>
					{
						// The job returns early, leaving the sequence unchanged, if the animator's
						// base object is no longer alive.
						if (!entityMeshAnimator.getBaseObject().isAlive())
						{
							return;
						}
						// The local named _ is a real variable, not a discard. findPathTo fills it
						// with the worker base feature it found, and it is tested for null below.
						WorkerBaseFeature _;
						List<Node<SpotNode>> path  = WorkerBaseFeature.findPathTo(entity, out _, action.myActor);
						BlackboardComponent bbc =
							entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
						// idle0 is set when a passable path to a worker base exists and either the
						// actions may run or the entity is already accepted for work. Every other
						// case gets idle2.
						if (path != null && _ != null && WorkerBaseFeature.isPathPassable(path) && (canDoActions() || 
						    bbc.myBlackboard[SystemStrings.str_acceptedForWork] != null))
						{
							entityMeshAnimator.setSequence(SystemStrings.str_idle0, false);
						}
						else
						{
							entityMeshAnimator.setSequence(SystemStrings.str_idle2, false);
						}
					}), "updateSelectAreaSequence", true);
					descriptorComponent.addUnbinder(this, () => Core.gameplayProcessor.cancelJob(job));
				}
			}
		}
	
		public override void unbind(VersionedEntity entity)
		{
			base.unbind(entity);
		}
	
		/// <summary>
		/// Worker actions and cannot-queue actions run with a no-op completion, so callers cannot
		/// wait for them. The target variant accepts an optional completion instead.
		/// </summary>
		public void doActionsBeforeWorkWorker(VersionedEntity entity)
		{
			ActionBase.processAllActions(this, myActionsBeforeWorkWorker, entity, () => { });
		}
	
		public void doActionsBeforeWorkTarget(VersionedEntity entity, VoidDelegate complete =  null)
		{
			if (complete == null)
			{
				complete = () => { };
			}
		
			ActionBase.processAllActions(this, myActionsBeforeWorkTarget, entity, complete);
		}
	
		public void doActionsWhenCannotQueueForFork(VersionedEntity entity)
		{
			ActionBase.processAllActions(this, myCannotQueueActions, entity, () => { });
		}
	}
}
