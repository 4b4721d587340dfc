/*
 * Gives an entity a name, a locale name, a game object type and a destroyed mark. It also keeps a
 * static name-to-entities index, shared by all instances, so entities can be found by name.
 * setName moves the entity between index lists, and removeEntity takes it out.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.exceptions;
using ni.utils.str;

namespace ni.ee.components
{
    public class NameComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(NameComponent)).getIndex();
        
        private bool myMarkedAsDestroyed;
        private Str myName = Str.Empty;
        private Str myNameLocale = Str.Empty;
        private Str myGameObjectType = strNewObject;

        /// <summary>
        /// Static and not touched by _sys_reset; remove an entity with removeEntity before
        /// resetting, because the reset forgets the old name.
        /// </summary>
        private static HashMap<Str, List<VersionedEntity>> myNamedEntities = new HashMap<Str, List<VersionedEntity>>();
        
        private static readonly Str strNewObject = Str.create("newObject");

        public NameComponent()
        {
        }

        public override void _sys_reset()
        {
            myName = Str.Empty;
            myNameLocale = Str.Empty;
            myMarkedAsDestroyed = false;
            myGameObjectType = strNewObject;
        }

        /// <summary>
        /// Read-only here; setName is the way to change the name because it also updates the index.
        /// </summary>
        public Str Name
        {
            get { return myName; }
        }

        public Str NameLocale
        {
            get { return myNameLocale; }
            set { myNameLocale = value; }
        }

        public bool MarkedAsDestroyed
        {
            get { return myMarkedAsDestroyed; }
            set { myMarkedAsDestroyed = value; }
        }

        public Str GameObjectType
        {
            get { return myGameObjectType; }
            set { myGameObjectType = value; }
        }

        /// <summary>
        /// A null name throws, but an empty name is a valid key. A missing key gets a new empty
        /// list stored, so lookups also create entries.
        /// </summary>
        static List<VersionedEntity> getEntityList(Str name)
        {
            if (name == null)
            {
                throw new IllegalArgumentException("name cannot be null");
            }

            List<VersionedEntity> entities = myNamedEntities[name];
            if (entities == null)
            {
                entities = new List<VersionedEntity>();
                myNamedEntities[name] = entities;
            }

            return entities;
        }

        public void setName(VersionedEntity entity, Str name)
        {
            // Setting the same name again does nothing, which avoids duplicate list entries. The
            // old name's list is left alone when the old name was empty, as on the first naming
            // after a reset.
            if (name != myName)
            {
                List<VersionedEntity> entities;
                if (!Str.isNullOrEmpty(myName))
                {
                    entities = getEntityList(myName);
                    entities.Remove(entity);
                }

                myName = name;
                entities = getEntityList(myName);
                entities.Add(entity);
            }
        }

        public static List<VersionedEntity> findEntities(Str name)
        {
            return getEntityList(name);
        }

        /// <summary>
        /// Returns the first entity registered under the name, or null.
        /// </summary>
        public static VersionedEntity findEntity(Str name)
        {
            List<VersionedEntity> entities = getEntityList(name);
            if (entities.Count == 0)
            {
                return null;
            }
            
            return entities[0];
        }

        public static void removeEntity(Str name, VersionedEntity entity)
        {
            List<VersionedEntity> entities = getEntityList(name);
            entities.Remove(entity);
        }
    }
}
