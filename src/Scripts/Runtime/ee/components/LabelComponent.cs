/*
 * Tags entities with labels and keeps a static label-to-entities index, shared by every
 * LabelComponent, so that lookup by label needs no scan over all entities. The component also
 * stores a selector scale and notifies a delegate whenever the scale is set.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.async;
using ni.utils.str;

namespace ni.ee.components
{
    public class LabelComponent : EntityComponent
    {
        public List<Str> myLabels = new List<Str>();
        public VoidDelegate onSelectorScaleChangedDelegate;
        
        private float mySelectorScaleX = 1;
        private float mySelectorScaleY = 1;
        
        /// <summary>
        /// Static and never cleared by _sys_reset, so entries stay until removeEntity takes them
        /// out.
        /// </summary>
        private static HashMap<Str, List<VersionedEntity>> myLabeledEntities = new HashMap<Str, List<VersionedEntity>>();
        
        public static int index = ComponentType.getFor(typeof(LabelComponent)).getIndex();

        public LabelComponent()
        {
        }

        public override void _sys_reset()
        {
            mySelectorScaleX = 1;
            mySelectorScaleY = 1;
            myLabels.Clear();
        }

        /// <summary>
        /// Creates and stores an empty list on the first use of a label, relying on the HashMap
        /// indexer returning null for a missing key; read-only queries therefore add keys too.
        /// </summary>
        public static List<VersionedEntity> getEntityList(Str label)
        {   
            List<VersionedEntity> entities = myLabeledEntities[label];
            if (entities == null)
            {
                entities = new List<VersionedEntity>();
                myLabeledEntities[label] = entities;
            }

            return entities;
        }

        public void addLabel(VersionedEntity entity, Str label)
        {
            if (!Str.isNullOrEmpty(label))
            {
                // Each label is recorded once per component, so repeated calls don't add duplicate
                // index entries.
                if (!myLabels.Contains(label))
                {
                    List<VersionedEntity> entities = getEntityList(label);
                    entities.Add(entity);
                    myLabels.Add(label);
                }
            }
        }

        /// <summary>
        /// Returns the earliest-registered entity still in the list, or null.
        /// </summary>
        public static Entity findEntity(Str label)
        {
            List<VersionedEntity> entities = getEntityList(label);
            if (entities.Count == 0)
            {
                return null;
            }
            
            return entities[0];
        }
        
        public float getSelectorScaleX()
        {
            return mySelectorScaleX;
        }

        public float getSelectorScaleY()
        {
            return mySelectorScaleY;
        }
        
        /// <summary>
        /// The delegate fires on every call, even when the value is unchanged.
        /// </summary>
        public void setSelectorScaleX(float selectorScaleX)
        {
            mySelectorScaleX = selectorScaleX;

            if (onSelectorScaleChangedDelegate != null)
            {
                onSelectorScaleChangedDelegate();
            }
        }

        public void setSelectorScaleY(float selectorScaleY)
        {
            mySelectorScaleY = selectorScaleY;
            
            if (onSelectorScaleChangedDelegate != null)
            {
                onSelectorScaleChangedDelegate();
            }
        }

        public static bool isEntityHasLabel(VersionedEntity entity, Str label)
        {
            List<VersionedEntity> entities = getEntityList(label);
            for (int i = 0; i < entities.Count; i++)
            {
                if (entity == entities[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unregisters the entity from every label this component lists. Call it before _sys_reset,
        /// because the reset empties myLabels, which this method walks.
        /// </summary>
        public static void removeEntity(VersionedEntity entity)
        {
            LabelComponent labelComponent = entity.getComponent<LabelComponent>(index);
            if (labelComponent != null)
            {
                List<Str> myLabels = labelComponent.myLabels;
                for (int j = 0; j < myLabels.Count; j++)
                {
                    Str label = myLabels[j];
                    List<VersionedEntity> entities = getEntityList(label);
                    entities.Remove((VersionedEntity)entity.getOwner());
                }
            }
        }
    }
}
