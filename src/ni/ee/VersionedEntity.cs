namespace ni.ee
{
    // A handle on a pooled Entity, taken at one version of it: when the entity is recycled the handle is dead
    // (isAlive() is false, it has no components) even if the pooled entity lives again for somebody else.
    public class VersionedEntity : Entity
    {
        private readonly Entity myEntity;
        private readonly int myVersion;

        public VersionedEntity(Entity entity, int version)
        {
            VersionedEntity handle = entity as VersionedEntity;
            myEntity = handle != null ? handle.myEntity : entity;
            myVersion = version;
        }

        internal override Entity resolve()
        {
            if (myEntity._sys_isFree() || myEntity._sys_getVersion() != myVersion)
            {
                return null;
            }

            return myEntity;
        }

        public override VersionedEntity getOwner()
        {
            return this;
        }

        public override int getVersion()
        {
            return myVersion;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            VersionedEntity other = obj as VersionedEntity;
            return !ReferenceEquals(other, null) && ReferenceEquals(other.myEntity, myEntity) && other.myVersion == myVersion;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(myEntity) * 31 + myVersion;
        }
    }
}
