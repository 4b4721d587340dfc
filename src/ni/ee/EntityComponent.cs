/*
 * Base for pooled components: the entity sets the handle it belongs to through _sys_setEntity, and
 * _sys_reset runs before the component returns to its pool.
 */
namespace ni.ee
{
    public class EntityComponent
    {
        private Entity myEntity;

        public EntityComponent()
        {
        }

        public Entity getEntity()
        {
            return myEntity;
        }

        // this component as the component class T
        public T merge<T>() where T : EntityComponent
        {
            return (T)this;
        }

        internal void _sys_setEntity(Entity entity)
        {
            myEntity = entity;
        }

        public virtual void _sys_reset()
        {
        }
    }
}
