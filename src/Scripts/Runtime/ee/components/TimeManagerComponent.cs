
/*
 * Holds one gameplayTime flag for an entity, which is false at creation and after reset.
 */
namespace ni.ee.components
{
    public class TimeManagerComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TimeManagerComponent)).getIndex();

        public bool gameplayTime;
        public TimeManagerComponent()
        {
        }

        public override void _sys_reset()
        {
            gameplayTime = false;
        }
    }
}
