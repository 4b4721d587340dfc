/*
 * Runs its inherited policy list only while Process is true; reset sets Process back to true and
 * also runs the base reset, which clears the policies.
 */
namespace ni.ee.components
{
    public class LevelUnloadedPoliciesComponent : PolicyComponent
    {
        public static int index = ComponentType.getFor(typeof(LevelUnloadedPoliciesComponent)).getIndex();
        public bool Process = true;

        public LevelUnloadedPoliciesComponent()
        {
        }

        public override void apply(VersionedEntity entity)
        {
            if (Process)
            {
                base.apply(entity);
            }
        }

        public override void _sys_reset()
        {
            base._sys_reset();
            Process = true;
        }
    }
}
