/*
 * An event carrying, in a public field, the VersionedEntity handle of an entity.
 */
using ni.events;

namespace ni.ee
{
    public class EntityAddedEvent : AbstractEvent
    {
        public VersionedEntity myEntity;

        public EntityAddedEvent(VersionedEntity entity)
        {
            myEntity = entity;
        }
    }
}
