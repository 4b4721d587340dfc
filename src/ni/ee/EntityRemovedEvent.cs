using ni.events;

namespace ni.ee
{
    // fired by the engine when an added entity is removed, before its components go back to the pools
    public class EntityRemovedEvent : AbstractEvent
    {
        public VersionedEntity myEntity;

        public EntityRemovedEvent(VersionedEntity entity)
        {
            myEntity = entity;
        }
    }
}
