namespace ni.ee
{
    // told when an entity enters (entityAdded) or leaves (entityRemoved) the group it was registered for
    public interface EntityListener
    {
        void entityAdded(Entity entity);

        void entityRemoved(Entity entity);
    }
}
