/*
 * Holds a pooled entity's components in an array indexed by ComponentType index and tracks its
 * life: _sys_obtain takes it out of the pool with a fresh id and a new VersionedEntity handle at
 * the current version, and _sys_free returns every component and bumps the version. Public calls
 * go through resolve(), so the same code serves the pooled entity and its handles; on a dead one
 * component reads give null and writes throw. While the engine has the entity added, component
 * changes are reported to it so the group lists stay in step.
 */
using System;
using ni.exceptions;

namespace ni.ee
{
    // The pooled entity of the PooledEntityEngine. The game holds it through its VersionedEntity (getOwner()):
    // once the entity goes back to the pool its version changes and the old handles see it as dead.
    public class Entity
    {
        /// <summary>
        /// Shared counter: each obtain takes the next id, so a recycled entity gets a new id.
        /// </summary>
        private static long myNextId = 1;

        private EntityComponent[] myComponents;
        private PooledEntityEngine myEngine;
        private VersionedEntity myOwner;
        private int myVersion;
        private long myId;
        private bool myIsFree = true;
        private bool myIsAdded;

        internal Entity(PooledEntityEngine engine)
        {
            myEngine = engine;
            // At least 8 slots, or one per component type known so far; setComponent grows the
            // array for later types.
            myComponents = new EntityComponent[Math.Max(ComponentType.getCount(), 8)];
        }

        // a VersionedEntity holds no components of its own
        protected Entity()
        {
        }

        // the pooled entity this reference points to, or null when it's dead
        internal virtual Entity resolve()
        {
            return myIsFree ? null : this;
        }

        public virtual VersionedEntity getOwner()
        {
            return myOwner;
        }

        public virtual int getVersion()
        {
            return myVersion;
        }

        public bool isAlive()
        {
            return resolve() != null;
        }

        public T getComponent<T>(int index) where T : EntityComponent
        {
            return getComponent(index) as T;
        }

        public EntityComponent getComponent(int index)
        {
            Entity entity = resolve();
            // A dead entity or an index past the array gives null rather than throwing.
            if (entity == null || index < 0 || index >= entity.myComponents.Length)
            {
                return null;
            }

            return entity.myComponents[index];
        }

        public bool hasComponent(int index)
        {
            return getComponent(index) != null;
        }

        public void addComponent(EntityComponent component)
        {
            // live() resolves a handle to the pooled entity, so setComponent always runs on the
            // pooled one, where myOwner is the handle.
            live().setComponent(component);
        }

        public T addComponentAndReturn<T>(T component) where T : EntityComponent
        {
            live().setComponent(component);
            return component;
        }

        public override string ToString()
        {
            Entity entity = resolve();
            return entity == null ? "Entity(dead)" : "Entity(" + entity.myId + ")";
        }

        private Entity live()
        {
            Entity entity = resolve();
            if (entity == null)
            {
                throw new IllegalStateException("The entity is dead: " + ToString());
            }

            return entity;
        }

        private void setComponent(EntityComponent component)
        {
            if (component == null)
            {
                throw new IllegalArgumentException("component cannot be null");
            }

            int index = ComponentType.getFor(component.GetType()).getIndex();
            if (index >= myComponents.Length)
            {
                // Grows to the needed slot or to double the size, whichever is larger: index 10
                // with 8 slots gives 16, index 40 with 8 slots gives 41.
                Array.Resize(ref myComponents, Math.Max(index + 1, myComponents.Length * 2));
            }

            EntityComponent old = myComponents[index];
            // Setting the same instance again changes nothing and sends no notifications.
            if (old == component)
            {
                return;
            }

            if (old != null)
            {
                // the new component replaces the old one, which goes back to its pool
                if (myIsAdded)
                {
                    // The engine is told before the slot is cleared, so removal listeners still
                    // see the old component.
                    myEngine._sys_componentRemoving(this, index);
                }

                myComponents[index] = null;
                old._sys_setEntity(null);
                myEngine.freeComponent(old);
            }

            myComponents[index] = component;
            // A component reaches its entity through the same versioned handle the game holds.
            component._sys_setEntity(myOwner);
            if (myIsAdded)
            {
                // Reported only after the slot is filled, so the groups re-check the entity with
                // the new component present.
                myEngine._sys_componentAdded(this, index);
            }
        }

        internal PooledEntityEngine _sys_getEngine()
        {
            return myEngine;
        }

        // the engine takes the entity out of the pool
        internal void _sys_obtain()
        {
            myIsFree = false;
            myIsAdded = false;
            myId = myNextId++;
            // The handle takes the current version; handles from earlier lives hold lower versions
            // and resolve to null.
            myOwner = new VersionedEntity(this, myVersion);
        }

        internal void _sys_setAdded(bool added)
        {
            myIsAdded = added;
        }

        internal bool _sys_isAdded()
        {
            return myIsAdded;
        }

        internal bool _sys_isFree()
        {
            return myIsFree;
        }

        internal int _sys_getVersion()
        {
            return myVersion;
        }

        // the engine gives the entity back to the pool: every component goes back to its pool, the handles die
        internal void _sys_free()
        {
            for (int i = 0; i < myComponents.Length; i++)
            {
                EntityComponent component = myComponents[i];
                if (component != null)
                {
                    myComponents[i] = null;
                    component._sys_setEntity(null);
                    myEngine.freeComponent(component);
                }
            }

            myIsAdded = false;
            myIsFree = true;
            myOwner = null;
            // Bumping the version is what kills outstanding handles: a handle at version 3 no
            // longer resolves once this is 4.
            myVersion++;
        }
    }
}
