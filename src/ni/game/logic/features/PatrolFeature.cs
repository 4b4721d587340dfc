/*
 * Makes an entity walk back and forth between the spots nearest two named dots, optionally pausing
 * at each end. bind resolves the two spots and walks the entity first to spot A. It then hands
 * control to two frame listeners that alternate: each waits until the path follower stops,
 * computes the path to the other spot, and after an optional idle wait starts the run and installs
 * the opposite listener. The active listener and any pending wait job are stored on the blackboard
 * so a later bind or unbind can remove them.
 */
using System.Collections.Generic;
using ni.animation.mesh;
using ni.async;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using UnityEngine;
using ni.algo.collection;
using ni.algo.graph;
using ni.game.spots;
using EELevelObject = ni.game.based.EELevelObject;
using Vector3 = UnityEngine.Vector3;

namespace ni.game.logic.features
{
	public class PatrolFeature : FeatureBase
	{
		private static readonly Str str_SpotA = Str.create("SpotA");
		private static readonly Str str_SpotB = Str.create("SpotB");
		private static readonly Str str_listenerPatrol = Str.create("listenerPatrol");
		private static readonly Str str_idleJobPatrol = Str.create("idleJobPatrol");

		private bool isSpeedChanged = false;
		private float mySpeed = 0;
		private Str mySequenceRun = null;
		private Str mySequenceIdle = null;
		private int myWaitTime = 0;

		private Str myDotNameA = null;
		private Str myDotNameB = null;

		public PatrolFeature()
		{
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			// The speed override applies only when "speed" is present in the JSON, as reported by
			// _getFloat.
			isSpeedChanged = json._getFloat("speed", out mySpeed);
			mySequenceRun = json.getStr("sequenceRun");
			mySequenceIdle = json.getStr("sequenceIdle");
			// A waitTime above 0 adds an idle pause of that length at each end, while 0 or less
			// turns the entity straight around.
			myWaitTime = json.getInt("waitTime");
			myDotNameA = json.getStr("dotA");
			myDotNameB = json.getStr("dotB");
		}

		public override void bind(VersionedEntity entity)
		{
			base.bind(entity);

			if (Str.isNullOrEmpty(myDotNameA) || Str.isNullOrEmpty(myDotNameB))
			{
				UnityEngine.Debug.LogError("PatrolFeature got no dots");
				return;
			}

			Dot dotA = DotsComponent.getDotForEntity(entity, myDotNameA);
			Dot dotB = DotsComponent.getDotForEntity(entity, myDotNameB);
			if (dotA == null || dotB == null)
			{
				UnityEngine.Debug.LogError("PatrolFeature dots  don't exist");
				return;
			}

			Vector3 posA = DotsComponent.getDotAbsolutePositionForEntity(entity, dotA);
			Vector3 posB = DotsComponent.getDotAbsolutePositionForEntity(entity, dotB);

			EELevelObject lo = LevelObject.getLevelObject() as EELevelObject;
			Spot spotA = lo.findNearestSpot(posA);
			Spot spotB = lo.findNearestSpot(posB);

			// If either spot is missing, or both dots land on the same spot, the entity gets no
			// patrol and nothing is logged.
			if (spotA == null || spotB == null || spotA == spotB)
			{
				return;
			}

			BlackboardComponent bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

			if (isSpeedChanged)
			{
				SpeedComponent speed = entity.getComponent<SpeedComponent>(SpeedComponent.index);
				speed.getValue = () => mySpeed;
			}

			bbc.myBlackboard[str_SpotA] = spotA;
			bbc.myBlackboard[str_SpotB] = spotB;
			PathFollowerComponent pfc = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
			// Any listener or idle job left by an earlier bind is removed first, so a rebind does
			// not run two patrol loops.
			FrameListener lAr = bbc.myBlackboard[str_listenerPatrol] as FrameListener;
			if (lAr != null)
			{
				Core.gameplayProcessor.removeFramesListener(lAr);
			}

			FunctionJob jAr = bbc.myBlackboard[str_idleJobPatrol] as FunctionJob;
			if (jAr != null)
			{
				Core.gameplayProcessor.cancelJob(jAr);
			}

			FunctionJob idleJob = null;
			FrameListener listenerA = null;
			FrameListener listenerB = null;
			listenerA =
				elapsed =>
					{
						// The listener runs every frame but acts only once the follower has
						// stopped, meaning the leg toward spot A is done. It removes itself at
						// once, so it acts once per arrival.
						if (!pfc.isFollowing)
						{
							Core.gameplayProcessor.removeFramesListener(listenerA);
							// The path back is computed on arrival, before any wait, so the
							// blocking seen at that moment is what the search weighs.
							List<Node<SpotNode>> path = getPathToSpot(lo, spotA, spotB);
							if (myWaitTime > 0)
							{
								setIdleSequence(mac);
								idleJob = Core.gameplayProcessor.queueJob(
									myWaitTime,
									() =>
										{
											sendOnPath(pfc, path);
											setRunSequence(mac);
											// Storing listenerB before adding it keeps the
											// blackboard pointing at the live listener, which is
											// the one unbind must remove.
											bbc.myBlackboard[str_listenerPatrol] = listenerB;
											Core.gameplayProcessor.addFramesListener(listenerB);
										}, "idleJobPatrol", false);
								bbc.myBlackboard[str_idleJobPatrol] = idleJob;
							}
							else
							{
								sendOnPath(pfc, path);
								setRunSequence(mac);
								bbc.myBlackboard[str_listenerPatrol] = listenerB;
								Core.gameplayProcessor.addFramesListener(listenerB);
							}
						}
					};

			listenerB =
				elapsed =>
					{
						if (!pfc.isFollowing)
						{
							Core.gameplayProcessor.removeFramesListener(listenerB);
							// Mirror of listenerA: on arrival at spot B it heads back to spot A
							// and installs listenerA.
							List<Node<SpotNode>> path = getPathToSpot(lo, spotB, spotA);
							if (myWaitTime > 0)
							{
								setIdleSequence(mac);
								idleJob = Core.gameplayProcessor.queueJob(
									myWaitTime,
									() =>
										{
											sendOnPath(pfc, path);
											setRunSequence(mac);
											bbc.myBlackboard[str_listenerPatrol] = listenerA;
											Core.gameplayProcessor.addFramesListener(listenerA);
										}, "idleJobPatrol", false);
								bbc.myBlackboard[str_idleJobPatrol] = idleJob;
							}
							else
							{
								sendOnPath(pfc, path);
								setRunSequence(mac);
								bbc.myBlackboard[str_listenerPatrol] = listenerA;
								Core.gameplayProcessor.addFramesListener(listenerA);
							}
						}
					};

			TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			Spot closestSpot = lo.findNearestSpot(transformDataComponent.positionAsVector3());
			// The first leg runs from the spot nearest the entity's current position to spot A,
			// after which listenerA takes over the loop.
			List<Node<SpotNode>> firsPah = getPathToSpot(lo, closestSpot, spotA);

			sendOnPath(pfc, firsPah);
			setRunSequence(mac);
			bbc.myBlackboard[str_listenerPatrol] = listenerA;
			Core.gameplayProcessor.addFramesListener(listenerA);
		}

		private void setRunSequence(MeshAnimatorComponent meshAnimatorComponent)
		{
			if (Str.isNullOrEmpty(mySequenceRun))
			{
				meshAnimatorComponent.meshAnimator.setSequence(SystemStrings.str_run0, false);
			}
			else
			{
				meshAnimatorComponent.meshAnimator.setSequence(mySequenceRun, false);
			}
			
		}

		private void setIdleSequence(MeshAnimatorComponent meshAnimatorComponent)
		{
			if (Str.isNullOrEmpty(mySequenceIdle))
			{
				meshAnimatorComponent.meshAnimator.setSequence(SystemStrings.str_idle, false);
			}
			else
			{
				meshAnimatorComponent.meshAnimator.setSequence(mySequenceIdle, false);
			}
		}

		private static void sendOnPath(PathFollowerComponent pathFollowerComponent, List<Node<SpotNode>> path)
		{
			// The follower is reset and then refilled with one checkpoint per path node, in order
			// from start to finish.
			pathFollowerComponent._sys_reset();
			pathFollowerComponent.isFollowing = true;
			for (int i = 0; i < path.Count; i++)
			{
				Node<SpotNode> spotNode = path[i];
				pathFollowerComponent.myCheckpoints.Add(spotNode.getValue().myPosition);
				// Each node carrying an entity overwrites the finish spot, so the last such node
				// on the path ends up as the finish spot.
				if (spotNode.getValue().myEntity != null)
				{
					pathFollowerComponent.myFinishSpot = spotNode.getValue();
				}
			}
		}

		private static List<Node<SpotNode>> getPathToSpot(EELevelObject lo, Spot startSpot, Spot finishSpot)
		{
			Graph<SpotNode> g = lo.getSpotGraph();
			// Node states on the shared spot graph are cleared first, so marks left by an earlier
			// search do not carry into this one.
			g.clearNodeStates();
			// Blocked spots weigh 10000 against 1 for free ones, which strongly favours routes
			// around them over routes through them.
			List<Node<SpotNode>> l = WaveSearch<SpotNode>.findPath(
				g.getNode(startSpot.mySpotData),
				g.getNode(finishSpot.mySpotData), 
				(SpotNode spot) => 
					spot.isBlocked() ? 10000 : 1);
			return l;
		}

		public override void unbind(VersionedEntity entity)
		{
			base.unbind(entity);

			BlackboardComponent bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			FrameListener lAr = bbc.myBlackboard[str_listenerPatrol] as FrameListener;
			if (lAr != null)
			{
				Core.gameplayProcessor.removeFramesListener(lAr);
			}

			// The keys are removed even when no listener or job was found, leaving no stale patrol
			// entries on the blackboard.
			bbc.myBlackboard.Remove(str_listenerPatrol);

			FunctionJob jAr = bbc.myBlackboard[str_idleJobPatrol] as FunctionJob;
			if (jAr != null)
			{
				Core.gameplayProcessor.cancelJob(jAr);
			}

			bbc.myBlackboard.Remove(str_idleJobPatrol);
		}
	}
}
