/*
 * Moves entities each update by their speed times their own time step, in two passes. The first
 * pass takes entities that have a PathFollowerComponent and walks them along their checkpoints.
 * The second pass takes entities that have a TargetComponent and moves them straight to the target
 * point, unless a path is still running. Only x and y of the TransformDataComponent change; z,
 * including checkpoint z, takes no part. Each move turns an Orientation8PositionsComponent, when
 * present, toward the last non-zero direction of travel.
 */
using ni.async;
using ni.ee.components;
using UnityEngine;

namespace ni.ee.systems
{
    // moves the entities at their speed: along the checkpoints of their PathFollowerComponent,
    // or, when they follow no path, straight to the point of their TargetComponent
    public class MovingSystem : EntitySystem
    {
        private readonly Group myPathGroup = Group.all(typeof(PathFollowerComponent), typeof(TransformDataComponent)).get();
        private readonly Group myTargetGroup = Group.all(typeof(TargetComponent), typeof(TransformDataComponent)).get();

        public override void update(float deltaTime)
        {
            // Paths run first. An entity whose path ends in this pass is no longer following, so
            // the target pass below can move it in the same update.
            Entity[] entities = getEntitiesSnapshot(myPathGroup);
            for (int i = 0; i < entities.Length; i++)
            {
                followPath(entities[i], deltaTime);
            }

            entities = getEntitiesSnapshot(myTargetGroup);
            for (int i = 0; i < entities.Length; i++)
            {
                moveToTarget(entities[i], deltaTime);
            }
        }

        private static void followPath(Entity entity, float deltaTime)
        {
            PathFollowerComponent pathFollower = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            if (pathFollower == null || transformData == null || !pathFollower.isFollowing)
            {
                return;
            }

            float dt = getDeltaTime(entity, deltaTime);
            if (dt <= 0)
            {
                return;
            }

            // This is the distance budget for the update, spent across as many checkpoints as it
            // reaches. Example: speed 2 and dt 0.5 give 1. A checkpoint 0.4 away is reached with
            // 0.6 left, and that 0.6 is then spent on the next segment; if that segment is 3 long,
            // the entity covers a fifth of it.
            float distance = getSpeed(entity) * dt;
            Vector2 position = new Vector2(transformData.x, transformData.y);
            Vector2 direction = Vector2.zero;

            // Each pass through the loop does one of three things: it finishes the path, it
            // consumes a checkpoint and continues, or it moves partway and stops. When myAtPlace
            // is set, it can end the path early at any checkpoint.
            while (pathFollower.isFollowing)
            {
                if ((pathFollower.myAtPlace != null && pathFollower.myAtPlace()) ||
                    pathFollower.myCurrentCheckpoint >= pathFollower.myCheckpoints.Count)
                {
                    finish(pathFollower);
                    break;
                }

                Vector3 checkpoint = pathFollower.myCheckpoints[pathFollower.myCurrentCheckpoint];
                Vector2 toCheckpoint = new Vector2(checkpoint.x, checkpoint.y) - position;
                float length = toCheckpoint.magnitude;
                // A zero-length segment keeps the previous direction, so standing on a checkpoint
                // does not reset the facing.
                if (length > 0)
                {
                    direction = toCheckpoint;
                }

                // Reaching a checkpoint lands exactly on it and carries the leftover distance on
                // to the next one. At zero speed, only checkpoints lying at the current point are
                // consumed.
                if (length <= distance)
                {
                    position = new Vector2(checkpoint.x, checkpoint.y);
                    distance -= length;
                    pathFollower.myCurrentCheckpoint++;
                    continue;
                }

                position += toCheckpoint * (distance / length);
                break;
            }

            // onFinish may have killed the entity, so a dead entity's transform and orientation
            // are left as they are.
            if (!entity.isAlive())
            {
                return;
            }

            transformData.x = position.x;
            transformData.y = position.y;
            setOrientation(entity, direction);
        }

        private static void moveToTarget(Entity entity, float deltaTime)
        {
            PathFollowerComponent pathFollower = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            // A running path always takes precedence over a target.
            if (pathFollower != null && pathFollower.isFollowing)
            {
                return;
            }

            TargetComponent target = entity.getComponent<TargetComponent>(TargetComponent.index);
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            if (target == null || transformData == null)
            {
                return;
            }

            float dt = getDeltaTime(entity, deltaTime);
            if (dt <= 0)
            {
                return;
            }

            Vector2 position = new Vector2(transformData.x, transformData.y);
            Vector2 toTarget = new Vector2(target.myTarget.x, target.myTarget.y) - position;
            float length = toTarget.magnitude;
            // Already on the target: no move and no turn.
            if (length <= 0)
            {
                return;
            }

            float distance = getSpeed(entity) * dt;
            // Snaps onto the target when it is within this update's reach; otherwise moves the
            // fraction distance/length of the way.
            position = length <= distance ? new Vector2(target.myTarget.x, target.myTarget.y) : position + toTarget * (distance / length);

            transformData.x = position.x;
            transformData.y = position.y;
            setOrientation(entity, toTarget);
        }

        private static void finish(PathFollowerComponent pathFollower)
        {
            // The flag is cleared before the callback, so onFinish sees the follower idle. The
            // loop breaks right after finish, so a path started inside onFinish first moves on the
            // next update.
            pathFollower.isFollowing = false;
            VoidDelegate onFinish = pathFollower.onFinish;
            if (onFinish != null)
            {
                onFinish();
            }
        }

        private static float getSpeed(Entity entity)
        {
            SpeedComponent speedComponent = entity.getComponent<SpeedComponent>(SpeedComponent.index);
            // Speed is zero when there is no SpeedComponent or no getValue delegate. The entity
            // then turns toward its goal but does not advance.
            return speedComponent != null && speedComponent.getValue != null ? speedComponent.getValue() : 0;
        }

        private static void setOrientation(Entity entity, Vector2 direction)
        {
            // A zero vector gives no facing, so the current orientation is kept.
            if (direction == Vector2.zero)
            {
                return;
            }

            Orientation8PositionsComponent orientationComponent = entity.getComponent<Orientation8PositionsComponent>(Orientation8PositionsComponent.index);
            if (orientationComponent != null)
            {
                orientationComponent.setOrientation(new Vector3(direction.x, direction.y, 0));
            }
        }
    }
}
