using System.Collections.Generic;
using ni.algo.graph;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.logic;
using ni.game.logic.features;
using ni.game.spots;
using ni.utils.str;
using UnityEngine;

namespace ni.game.units
{
	// places units on the level and sends them about it
	public static class UnitsManager
	{
		// puts the entity at the dot of the other entity (at its position when it has no such dot), moved by the
		// offsets; with superposePivots the entity's own pivot dot is the point put there
		public static void placeEntityAtDot(VersionedEntity entity, Str dot, Entity dotEntity, bool superposePivots,
			float xOffset, float yOffset, float zOffset)
		{
			TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			Vector3 position = DotsComponent.getDotAbsolutePositionForEntity(dotEntity, dot) + new Vector3(xOffset, yOffset, zOffset);

			if (superposePivots)
			{
				Dot pivot = DotsComponent.getDotForEntity(entity, SystemStrings.str_pivot);
				if (pivot != null)
				{
					position += transformData.positionAsVector3() - DotsComponent.getDotAbsolutePositionForEntity(entity, pivot, transformData);
				}
			}

			transformData.setPosition(position);
		}

		// the character walks along the spot graph to the target, to its dot when one is named
		public static void sendCharacterToFollowTarget(VersionedEntity character, Entity target, Str targetDot = null)
		{
			PathFollowerComponent pathFollower = character.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
			if (pathFollower == null)
			{
				pathFollower = character.addComponentAndReturn(Core.entityEngine.createComponent<PathFollowerComponent>());
			}
			pathFollower._sys_reset();

			bool toDot = !Str.isNullOrEmpty(targetDot) && DotsComponent.isDotExistsForEntity(target, targetDot);
			List<Node<SpotNode>> path = WorkerBaseFeature.findPath(character, target, !toDot);
			if (path != null)
			{
				for (int i = 0; i < path.Count; i++)
				{
					pathFollower.myCheckpoints.Add(path[i].getValue().myPosition);
				}
			}

			if (toDot)
			{
				pathFollower.myCheckpoints.Add(DotsComponent.getDotAbsolutePositionForEntity(target, targetDot));
			}
			else if (path == null)
			{
				pathFollower.myCheckpoints.Add(DotsComponent.getDotAbsolutePositionForEntity(target, SystemStrings.str_pivot));
			}

			pathFollower.isFollowing = true;

			MeshAnimatorComponent meshAnimatorComponent = character.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (meshAnimatorComponent != null)
			{
				meshAnimatorComponent.meshAnimator.getBaseObject().setActive(true);
			}
		}
	}
}
