using ni.algo.collection;
using ni.ee.components;
using ni.time;

namespace ni.ee
{
    // A system of the PooledEntityEngine: the engine calls update() every frame while checkProcessing() is true
    public abstract class EntitySystem
    {
        private PooledEntityEngine myEngine;
        private bool myProcessing = true;

        protected EntitySystem()
        {
        }

        public abstract void update(float deltaTime);

        public virtual bool checkProcessing()
        {
            return myProcessing;
        }

        protected void setProcessing(bool processing)
        {
            myProcessing = processing;
        }

        internal void _sys_addedToEngine(PooledEntityEngine engine)
        {
            myEngine = engine;
        }

        // the entity runs on gameplay time when its TimeManagerComponent says so
        protected static bool isGameplayTime(Entity entity)
        {
            TimeManagerComponent timeManagerComponent = entity.getComponent<TimeManagerComponent>(TimeManagerComponent.index);
            return timeManagerComponent != null && timeManagerComponent.gameplayTime;
        }

        // the entity's frame time: gameplay or real time as its TimeManagerComponent says, else the engine's
        protected static float getDeltaTime(Entity entity, float deltaTime)
        {
            TimeManagerComponent timeManagerComponent = entity.getComponent<TimeManagerComponent>(TimeManagerComponent.index);
            return timeManagerComponent != null ? TimeManager.getDeltaTime(timeManagerComponent.gameplayTime) : deltaTime;
        }

        // a copy of the group's entities, safe to walk while entities are added or removed;
        // (an entity removed during the walk is dead: it has no components any more)
        protected Entity[] getEntitiesSnapshot(Group group)
        {
            if (myEngine == null)
            {
                return new Entity[0];
            }

            IAutoArrayRO<Entity> entities = myEngine.getEntitiesFor(group);
            Entity[] snapshot = new Entity[entities.size()];
            for (int i = 0; i < snapshot.Length; i++)
            {
                snapshot[i] = entities[i];
            }

            return snapshot;
        }
    }
}
