/*
 * createEntity builds an entity with the shared components, links it back to this serializer and
 * registers the destroy-on-unload policy. serialize and unSerialize handle the decor flag, and the
 * protected dot helpers write and read the entity's dots as a "dots" JSON array. cloneEntity
 * chains these steps: it writes this object to JSON, makes a fresh serializer through create,
 * builds that serializer's entity and reads the JSON back into it. Every dot helper and
 * getObjectType read myEntity, so they return nothing until createEntity has run.
 */
using ni.@async;
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.ee.policies;
using ni.game.spots;
using ni.utils.str;
using UnityEngine;

namespace ni.serialization
{
    // Base of the serializers of the level's entities: creates the entity with the components every level object has,
    // keeps it in myEntity, and writes/reads what every object shares (decor flag, dots).
    public abstract class CommonSerializer : ISerializable
    {
        // destroys the level's entities when the level unloads
        public static readonly DestroyEntityPolicy _DestroyEntityPolicy = new DestroyEntityPolicy();

        /// <summary>
        /// Set by createEntity; the dot helpers and getObjectType treat a null or dead entity as
        /// having no data.
        /// </summary>
        protected VersionedEntity myEntity;

        // decor objects are not bound to the game object descriptors (no game logic)
        public bool isDecor;

        /// <summary>
        /// Must return a new serializer of the concrete type; cloneEntity uses it to build the
        /// copy.
        /// </summary>
        public abstract CommonSerializer create();

        /// <summary>
        /// Each call makes a new entity and replaces myEntity with it. No DotsComponent is added
        /// here, so the dot helpers find dots only if something else adds that component.
        /// </summary>
        public virtual VersionedEntity createEntity()
        {
            myEntity = Core.entityEngine.createEntity();
            myEntity.addComponent(Core.entityEngine.createComponent<NameComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<LabelComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<LayerComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TransformComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TransformDataComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<BlackboardComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TweenComponent>());

            // The component points back to this object, so code holding only the entity can reach
            // its serializer.
            SerializerComponent serializerComponent = myEntity.addComponentAndReturn<SerializerComponent>(Core.entityEngine.createComponent<SerializerComponent>());
            serializerComponent.mySerializer = this;

            LevelUnloadedPoliciesComponent policiesComponent = myEntity.addComponentAndReturn<LevelUnloadedPoliciesComponent>(Core.entityEngine.createComponent<LevelUnloadedPoliciesComponent>());
            // One shared policy instance is added to every entity this creates.
            policiesComponent.myPolicies.add(_DestroyEntityPolicy);

            return myEntity;
        }

        // a new entity of the same type with the same data
        public virtual VersionedEntity cloneEntity()
        {
            // The copy goes through JSON, so it carries only what serialize writes; anything
            // serialize skips keeps the defaults of a fresh serializer.
            JsonSerializer json = new JsonSerializer();
            serialize(json);

            CommonSerializer serializer = create();
            // createEntity runs before unSerialize because reading dots needs the new serializer's
            // live entity.
            VersionedEntity entity = serializer.createEntity();
            serializer.unSerialize(json);
            return entity;
        }

        public virtual void serialize(JsonSerializer serializer)
        {
            // Only a true flag is written; unSerialize reads a missing key as false, so both cases
            // round-trip.
            if (isDecor)
            {
                serializer.add("isDecor", true);
            }
        }

        public virtual void unSerialize(JsonSerializer serializer)
        {
            isDecor = serializer.getBool("isDecor", false);
        }

        public virtual void setClickDelegate(VoidDelegate clickDelegate)
        {
        }

        public virtual string getInfo()
        {
            // The type line ends with CRLF; an entity without a type gives just the line break.
            return getObjectType().String + "\r\n";
        }

        // the type the object was created for (mesh animator name, "spot"): owner of its global dots
        public virtual Str getObjectType()
        {
            // Gives the empty Str rather than null for a missing or dead entity, a missing
            // NameComponent or an unset type.
            if (myEntity == null || !myEntity.isAlive())
            {
                return Str.Empty;
            }

            NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
            if (nameComponent == null || nameComponent.GameObjectType == null)
            {
                return Str.Empty;
            }

            return nameComponent.GameObjectType;
        }

        public Dot getFirstDotByName(Str dotName)
        {
            DotsComponent dotsComponent = getDotsComponent();
            if (dotsComponent == null)
            {
                return null;
            }

            // Searches by the dots' data field, not their id.
            return dotsComponent.getFirstDotByData(dotName);
        }

        // copies the global dots of the object's type into its dots component
        protected void addGlobalDots()
        {
            DotsComponent dotsComponent = getDotsComponent();
            if (dotsComponent == null)
            {
                return;
            }

            Str objectType = getObjectType();
            IAutoArrayRO<Dot> globalDots = DotsComponent.getGlobalDots();
            for (int i = 0; i < globalDots.size(); i++)
            {
                Dot globalDot = globalDots[i];
                // A global dot is copied only when its owner equals this object's type and no dot
                // with its id is present yet. Calling this again, or after dots were read from
                // JSON, therefore adds no duplicates.
                if (globalDot.myOwner == objectType && dotsComponent.getDotById(globalDot.myId) == null)
                {
                    dotsComponent.addDot(globalDot.clone());
                }
            }
        }

        // own dots and the global dots moved on this object
        protected void serializeDots(JsonSerializer serializer)
        {
            DotsComponent dotsComponent = getDotsComponent();
            // Nothing is written for an empty dots list. The array is created only when the first
            // dot is written below, so an object whose dots are all unmoved global ones writes no
            // "dots" key either.
            if (dotsComponent == null || dotsComponent.myDots.size() == 0)
            {
                return;
            }

            JsonSerializer.Array dotsArray = null;
            for (int i = 0; i < dotsComponent.myDots.size(); i++)
            {
                Dot dot = dotsComponent.myDots[i];
                // Unmoved global dots are skipped because addGlobalDots can rebuild them from the
                // global list; moved ones are written so that their new position is saved.
                if (DotsComponent.isGlobalDot(dot) && !DotsComponent.isGlobalMovedDot(dot))
                {
                    continue;
                }

                if (dotsArray == null)
                {
                    dotsArray = serializer.addArray("dots");
                }

                JsonSerializer item = dotsArray.addItem();
                item.add("id", dot.myId);
                // Empty data and owner, a zero z and a true visibility are left out;
                // unSerializeDots reads each missing key back as the matching default or leaves
                // the value unset.
                if (!Str.isNullOrEmpty(dot.myData))
                {
                    item.add("data", dot.myData.String);
                }
                if (!Str.isNullOrEmpty(dot.myOwner))
                {
                    item.add("owner", dot.myOwner.String);
                }
                item.add("x", dot.myPosition.x);
                item.add("y", dot.myPosition.y);
                if (dot.myPosition.z != 0)
                {
                    item.add("z", dot.myPosition.z);
                }
                if (!dot.myIsVisibleInEditor)
                {
                    item.add("isVisibleInEditor", false);
                }
            }
        }

        protected void unSerializeDots(JsonSerializer serializer)
        {
            DotsComponent dotsComponent = getDotsComponent();
            if (dotsComponent == null)
            {
                return;
            }

            JsonSerializer.Array dotsArray = serializer.getArray("dots");
            if (dotsArray == null)
            {
                return;
            }

            for (int i = 0; i < dotsArray.size(); i++)
            {
                JsonSerializer item = dotsArray.getItem(i);
                // A missing id reads as -1, which skips the lookup below, so such an entry always
                // becomes a new dot with id -1.
                long id = item.getLong("id", -1);
                Vector3 position = new Vector3(item.getFloat("x", 0), item.getFloat("y", 0), item.getFloat("z", 0));

                // a global dot moved on this object: the copy taken from the global dots gets the object's position
                Dot dot = id >= 0 ? dotsComponent.getDotById(id) : null;
                // An id that matches no dot yet makes a new dot, which is added to the component
                // before its fields are filled.
                if (dot == null)
                {
                    dot = new Dot();
                    dot.myId = id;
                    dotsComponent.addDot(dot);
                }

                Str data = item.getStr("data");
                // Empty data or owner in the JSON leaves the dot's current value, so a global copy
                // keeps its own data and owner.
                if (!Str.isNullOrEmpty(data))
                {
                    dot.myData = data;
                }
                Str owner = item.getStr("owner");
                if (!Str.isNullOrEmpty(owner))
                {
                    dot.myOwner = owner;
                }
                // Position and visibility are always overwritten, with z falling back to 0 and
                // visibility to true when absent.
                dot.myPosition = position;
                dot.myIsVisibleInEditor = item.getBool("isVisibleInEditor", true);
            }
        }

        /// <summary>
        /// Shared guard for the dot helpers: null when the entity is missing, dead or has no dots
        /// component.
        /// </summary>
        private DotsComponent getDotsComponent()
        {
            if (myEntity == null || !myEntity.isAlive())
            {
                return null;
            }

            return myEntity.getComponent<DotsComponent>(DotsComponent.index);
        }
    }
}
