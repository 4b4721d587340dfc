/*
 * Holds an ordered list of entity policies; apply runs each one on the given entity in list order,
 * and reset empties the list.
 */
using ni.algo.collection;
using ni.ee.policies;

namespace ni.ee.components
{
    public class PolicyComponent : EntityComponent
    {
        public AutoArray<EntityPolicy> myPolicies = new AutoArray<EntityPolicy>(8);

        public PolicyComponent()
        {
        }

        public virtual void apply(VersionedEntity entity)
        {
            for (int i = 0; i < myPolicies.size(); i++)
            {
                myPolicies[i].apply(entity);
            }
        }

        public override void _sys_reset()
        {
            myPolicies.clear();
        }
    }
}
