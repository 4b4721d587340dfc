namespace ni.ee.policies
{
    // What to do with an entity when its PolicyComponent is applied (e.g. LevelUnloadedPoliciesComponent when the level unloads)
    public abstract class EntityPolicy
    {
        public abstract void apply(VersionedEntity entity);
    }
}
