/*
 * Runs the entity lifecycle: createEntity hands out a pooled entity as a VersionedEntity handle,
 * components are attached through the entity, addEntity puts it in the engine and in each family
 * it matches, and removeEntity takes it out, notifies, and frees it and its components to their
 * pools. Families are built lazily per Group, then kept current by addEntity, removeEntity and the
 * two component callbacks the pooled Entity makes while it is added. Listeners are told per group
 * when an entity joins or leaves; systems run in insertion order from update().
 */
using System;
using System.Collections.Generic;
using ni.algo.collection;
using ni.exceptions;
using UnityEngine;

namespace ni.ee
{
    // The entity engine: entities and components come from pools and go back to them when removed,
    // groups keep the live lists of the added entities that match them, systems are updated every frame.
    public class PooledEntityEngine
    {
        /// <summary>
        /// Caps on each pool; objects freed beyond them are not kept.
        /// </summary>
        private readonly int myEntityPoolSize;
        private readonly int myComponentPoolSize;

        private readonly Stack<Entity> myEntityPool = new Stack<Entity>();
        /// <summary>
        /// One stack per concrete component type, filled only by freeComponent.
        /// </summary>
        private readonly Dictionary<Type, Stack<EntityComponent>> myComponentPools = new Dictionary<Type, Stack<EntityComponent>>();

        private readonly AutoArray<Entity> myEntities = new AutoArray<Entity>(256);
        /// <summary>
        /// Per group, the handles of the added entities that match it; the Group reference is the
        /// key.
        /// </summary>
        private readonly Dictionary<Group, AutoArray<Entity>> myFamilies = new Dictionary<Group, AutoArray<Entity>>();
        /// <summary>
        /// The same groups as myFamilies' keys, in registration order, for indexed walks.
        /// </summary>
        private readonly List<Group> myGroups = new List<Group>();
        private readonly Dictionary<Group, List<EntityListener>> myListeners = new Dictionary<Group, List<EntityListener>>();
        private readonly List<EntitySystem> mySystems = new List<EntitySystem>();

        /// <summary>
        /// Guards update() against being called from inside a system's update.
        /// </summary>
        private bool myUpdating;

        public PooledEntityEngine(int entityPoolSize, int componentPoolSize)
        {
            myEntityPoolSize = entityPoolSize;
            myComponentPoolSize = componentPoolSize;
        }

        //-------------------------------------------------------------------------
        // entities
        //-------------------------------------------------------------------------

        // a new entity with no components, out of the engine until addEntity
        public VersionedEntity createEntity()
        {
            // A reused entity keeps its bumped version, so the new handle differs from its earlier
            // ones: freed at version 0 it is now 1, and the old version-0 handle stays dead.
            Entity entity = myEntityPool.Count > 0 ? myEntityPool.Pop() : new Entity(this);
            entity._sys_obtain();
            // Until addEntity the entity is in no family, and its component changes send no
            // notifications.
            return entity.getOwner();
        }

        public void addEntity(Entity entity)
        {
            if (entity == null)
            {
                throw new IllegalArgumentException("entity cannot be null");
            }

            // Either a handle or the pooled entity may be passed; resolve gives the pooled one.
            Entity pooled = entity.resolve();
            if (pooled == null)
            {
                throw new IllegalStateException("Cannot add a dead entity: " + entity);
            }

            if (pooled._sys_isAdded())
            {
                return;
            }

            if (pooled._sys_getEngine() != this)
            {
                throw new IllegalArgumentException("The entity belongs to another engine: " + entity);
            }

            VersionedEntity owner = pooled.getOwner();
            // The flag is set before any listener runs, so components a listener adds already
            // update the families.
            pooled._sys_setAdded(true);
            myEntities.add(owner);

            for (int i = 0; i < myGroups.Count; i++)
            {
                Group group = myGroups[i];
                if (group.matches(pooled))
                {
                    // Families and listeners get the handle, never the pooled entity.
                    myFamilies[group].add(owner);
                    notifyAdded(group, owner);
                }
            }
        }

        // takes the entity out of the engine and gives it back to the pool with its components; its handles die.
        // Removing a dead entity does nothing.
        public void removeEntity(Entity entity)
        {
            if (entity == null)
            {
                return;
            }

            Entity pooled = entity.resolve();
            if (pooled == null || pooled._sys_getEngine() != this)
            {
                return;
            }

            VersionedEntity owner = pooled.getOwner();
            if (!pooled._sys_isAdded())
            {
                // An entity that was created but never added just goes back to the pool, with no
                // notifications.
                freeEntity(pooled);
                return;
            }

            // Cleared first, so component changes made by removal listeners no longer reach the
            // families.
            pooled._sys_setAdded(false);
            myEntities.removeByValue(owner);

            // Every family is emptied of the entity before any listener is called, so listeners
            // see consistent lists.
            List<Group> leftGroups = new List<Group>();
            for (int i = 0; i < myGroups.Count; i++)
            {
                if (myFamilies[myGroups[i]].removeByValue(owner))
                {
                    leftGroups.Add(myGroups[i]);
                }
            }

            try
            {
                for (int i = 0; i < leftGroups.Count; i++)
                {
                    notifyRemoved(leftGroups[i], owner);
                }

                // The engine-wide event follows the per-group listeners, while the components are
                // still attached.
                Core.eventRouter.fireEvent(new EntityRemovedEvent(owner));
            }
            finally
            {
                // a listener may have removed it already
                if (ReferenceEquals(pooled.getOwner(), owner))
                {
                    // Freeing sits in finally, so a throwing listener still lets the entity go
                    // back to the pool; if a listener already removed it, getOwner() is null or a
                    // newer handle, and freeing again would kill that.
                    freeEntity(pooled);
                }
            }
        }

        private void freeEntity(Entity pooled)
        {
            // _sys_free runs even when the pool is full, so the handles die either way; with a
            // pool size of 0 nothing is kept.
            pooled._sys_free();
            if (myEntityPool.Count < myEntityPoolSize)
            {
                myEntityPool.Push(pooled);
            }
        }

        // the live list of the added entities that match the group (their VersionedEntity handles)
        public IAutoArrayRO<Entity> getEntitiesFor(Group group)
        {
            // This is the engine's own list, not a copy, and asking for a new group registers it.
            return getFamily(group);
        }

        //-------------------------------------------------------------------------
        // components
        //-------------------------------------------------------------------------

        public T createComponent<T>() where T : EntityComponent, new()
        {
            Stack<EntityComponent> pool;
            if (myComponentPools.TryGetValue(typeof(T), out pool) && pool.Count > 0)
            {
                // A pooled component was reset when freed; it is handed out unattached, like a new
                // one.
                return (T)pool.Pop();
            }

            return new T();
        }

        // a component taken off an entity goes back to the pool of its type, reset
        internal void freeComponent(EntityComponent component)
        {
            // Reset runs even when the pool is full and the component is then dropped.
            component._sys_reset();

            Type type = component.GetType();
            Stack<EntityComponent> pool;
            if (!myComponentPools.TryGetValue(type, out pool))
            {
                pool = new Stack<EntityComponent>();
                myComponentPools.Add(type, pool);
            }

            // Contains keeps one instance from being pooled twice, which would hand it to two
            // entities.
            if (pool.Count < myComponentPoolSize && !pool.Contains(component))
            {
                pool.Push(component);
            }
        }

        internal void _sys_componentAdded(Entity entity, int index)
        {
            VersionedEntity owner = entity.getOwner();
            for (int i = 0; i < myGroups.Count; i++)
            {
                Group group = myGroups[i];
                AutoArray<Entity> family = myFamilies[group];
                // The component is already in its slot, so a plain match is checked; adding can
                // also make an entity leave a group that excludes the new component.
                bool matches = group.matches(entity);
                bool contains = family.contains(owner);
                if (matches && !contains)
                {
                    family.add(owner);
                    notifyAdded(group, owner);
                }
                else if (!matches && contains)
                {
                    family.removeByValue(owner);
                    notifyRemoved(group, owner);
                }
            }
        }

        // called before the component at index is taken off the entity: the listeners still see it
        internal void _sys_componentRemoving(Entity entity, int index)
        {
            VersionedEntity owner = entity.getOwner();
            for (int i = 0; i < myGroups.Count; i++)
            {
                Group group = myGroups[i];
                AutoArray<Entity> family = myFamilies[group];
                // The component being removed is still in its slot, so matches is told to ignore
                // it: with group all(A, B), removing B drops the entity from the family, and
                // listeners still find B on it.
                bool matches = group.matches(entity, index);
                bool contains = family.contains(owner);
                if (!matches && contains)
                {
                    family.removeByValue(owner);
                    notifyRemoved(group, owner);
                }
                else if (matches && !contains)
                {
                    family.add(owner);
                    notifyAdded(group, owner);
                }
            }
        }

        //-------------------------------------------------------------------------
        // listeners
        //-------------------------------------------------------------------------

        public void addEntityListener(Group group, EntityListener listener)
        {
            // Registers the group so its family is built and kept current; entities already in the
            // family are not reported to the new listener.
            getFamily(group);

            List<EntityListener> listeners;
            if (!myListeners.TryGetValue(group, out listeners))
            {
                listeners = new List<EntityListener>();
                myListeners.Add(group, listeners);
            }

            // A listener registered twice for one group is called once.
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        private void notifyAdded(Group group, Entity entity)
        {
            List<EntityListener> listeners;
            if (myListeners.TryGetValue(group, out listeners))
            {
                // A copy, so listeners added during dispatch are called from the next event on.
                EntityListener[] copy = listeners.ToArray();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy[i].entityAdded(entity);
                }
            }
        }

        private void notifyRemoved(Group group, Entity entity)
        {
            List<EntityListener> listeners;
            if (myListeners.TryGetValue(group, out listeners))
            {
                EntityListener[] copy = listeners.ToArray();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy[i].entityRemoved(entity);
                }
            }
        }

        private AutoArray<Entity> getFamily(Group group)
        {
            if (group == null)
            {
                throw new IllegalArgumentException("group cannot be null");
            }

            AutoArray<Entity> family;
            if (!myFamilies.TryGetValue(group, out family))
            {
                // Built once by scanning the added entities, then kept current by the engine's
                // add, remove and component callbacks.
                family = new AutoArray<Entity>(16);
                for (int i = 0; i < myEntities.size(); i++)
                {
                    Entity entity = myEntities[i];
                    if (group.matches(entity))
                    {
                        family.add(entity);
                    }
                }

                myFamilies.Add(group, family);
                myGroups.Add(group);
            }

            return family;
        }

        //-------------------------------------------------------------------------
        // systems
        //-------------------------------------------------------------------------

        public T addSystem<T>(T system) where T : EntitySystem
        {
            if (system == null)
            {
                throw new IllegalArgumentException("system cannot be null");
            }

            // Adding a system twice keeps its first place.
            if (!mySystems.Contains(system))
            {
                mySystems.Add(system);
                system._sys_addedToEngine(this);
            }

            return system;
        }

        // updates the systems that are processing, in the order they were added
        public void update(float deltaTime)
        {
            // A system calling update() on its own engine gets an exception.
            if (myUpdating)
            {
                throw new IllegalStateException("Cannot call update() on an engine that is already updating.");
            }

            myUpdating = true;
            try
            {
                // A copy: systems added during this update run from the next one.
                EntitySystem[] systems = mySystems.ToArray();
                for (int i = 0; i < systems.Length; i++)
                {
                    if (!systems[i].checkProcessing())
                    {
                        continue;
                    }

                    try
                    {
                        // An exception from one system is logged with Unity's Debug.LogException
                        // and the remaining systems still run.
                        systems[i].update(deltaTime);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                    }
                }
            }
            finally
            {
                // Reset in finally, so later frames can update again.
                myUpdating = false;
            }
        }
    }
}
