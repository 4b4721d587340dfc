/*
 * Supplies an entity's speed through a delegate that returns 0 until it is replaced, and again
 * after reset.
 */
using ni.async;

namespace ni.ee.components
{
    public class SpeedComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(SpeedComponent)).getIndex();

        public FloatDelegate getValue = () => 0F;

        public SpeedComponent()
        {
        }

        public override void _sys_reset()
        {
            getValue = () => 0F;
        }
    }
}
