/*
 * Tests the pooled entity engine: versioned handles after recycling, the moving system following
 * checkpoints, and the level-unload policy system. Entities are built through createAt, which
 * attaches a transform component before adding the entity to the engine. Systems are registered
 * with addSystem and driven by calling update directly. The unload test uses the shared
 * Core.entityEngine rather than a fresh pool.
 */
using System.Collections.Generic;
using ni;
using ni.ee;
using ni.ee.components;
using ni.ee.policies;
using ni.ee.systems;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Game.Tests.Entities
{
    public class EntityEngineTests
    {
        [Fact]
        public void RecycledEntityLeavesItsOldHandleDeadAndComponentless()
        {
            PooledEntityEngine engine = new PooledEntityEngine(4, 4);
            VersionedEntity worker = engine.createEntity();
            NameComponent name = engine.createComponent<NameComponent>();
            worker.addComponent(name);
            engine.addEntity(worker);
            Assert.Same(name, worker.getComponent<NameComponent>(NameComponent.index));

            // After the removal, the next createEntity recycles the entity. The old handle must
            // then report dead and give no component, while the new one is alive, has no
            // components and is not equal to the old one.
            engine.removeEntity(worker);
            VersionedEntity next = engine.createEntity();

            Assert.False(worker.isAlive());
            Assert.Null(worker.getComponent<NameComponent>(NameComponent.index));
            Assert.True(next.isAlive());
            Assert.False(next.hasComponent(NameComponent.index));
            Assert.NotEqual(worker, next);
        }

        [Fact]
        public void MovingSystemWalksOnlyPathFollowersToTheirLastCheckpoint()
        {
            PooledEntityEngine engine = new PooledEntityEngine(4, 4);
            MovingSystem moving = engine.addSystem(new MovingSystem());
            VersionedEntity walker = createAt(engine, 0, 0);
            VersionedEntity idle = createAt(engine, 5, 5);
            // idle has a speed but no path follower, so the moving system must leave it at (5, 5).
            idle.addComponent(engine.createComponent<SpeedComponent>());

            PathFollowerComponent path = engine.createComponent<PathFollowerComponent>();
            path.myCheckpoints.AddRange(new[] { new Vector3(3, 0, 0), new Vector3(3, 4, 0) });
            path.isFollowing = true;
            bool finished = false;
            path.onFinish = () => finished = true;
            walker.addComponent(path);
            SpeedComponent speed = engine.createComponent<SpeedComponent>();
            speed.getValue = () => 2f;
            walker.addComponent(speed);

            List<float> xs = new List<float>();
            // The route is 3 units along x and then 4 along y, 7 in all. At 2 units per 1-second
            // update it ends on the fourth update, giving four x values with x held at 3 from the
            // second on. The cap of 10 stops the loop if onFinish never fires.
            for (int i = 0; i < 10 && !finished; i++)
            {
                moving.update(1f);
                xs.Add(walker.getComponent<TransformDataComponent>(TransformDataComponent.index).x);
            }

            TransformDataComponent walkerTransform = walker.getComponent<TransformDataComponent>(TransformDataComponent.index);
            TransformDataComponent idleTransform = idle.getComponent<TransformDataComponent>(TransformDataComponent.index);
            Assert.True(finished);
            Assert.Equal(new[] { 2f, 3f, 3f, 3f }, xs);
            Assert.Equal(4f, walkerTransform.y, 3);
            Assert.Equal(5f, idleTransform.x);
        }

        [Fact]
        public void LevelUnloadPoliciesRemoveTheLevelsEntitiesButNotThoseMarkedToKeep()
        {
            // The shared engine is used here, so the entities created below stay in it when the
            // test ends.
            PooledEntityEngine engine = Core.entityEngine;
            LevelUnloadedPolicySystem unload = engine.addSystem(new LevelUnloadedPolicySystem());
            VersionedEntity levelObject = withUnloadPolicy(engine, true);
            VersionedEntity clipboard = withUnloadPolicy(engine, false);
            VersionedEntity untouched = createAt(engine, 1, 1);

            unload.update(0);

            Assert.False(levelObject.isAlive());
            Assert.True(clipboard.isAlive());
            Assert.True(untouched.isAlive());
        }

        private static VersionedEntity withUnloadPolicy(PooledEntityEngine engine, bool process)
        {
            VersionedEntity entity = createAt(engine, 0, 0);
            LevelUnloadedPoliciesComponent policies = engine.createComponent<LevelUnloadedPoliciesComponent>();
            policies.myPolicies.add(new DestroyEntityPolicy());
            // Process decides whether the policies run when the level unloads: true destroys the
            // entity and false keeps it.
            policies.Process = process;
            entity.addComponent(policies);
            return entity;
        }

        private static VersionedEntity createAt(PooledEntityEngine engine, float x, float y)
        {
            VersionedEntity entity = engine.createEntity();
            TransformDataComponent transform = engine.createComponent<TransformDataComponent>();
            transform.x = x;
            transform.y = y;
            entity.addComponent(transform);
            engine.addEntity(entity);
            return entity;
        }
    }
}
