/*
 * Holds the entity's behaviour-tree blackboard, which BrainSystem lets think; a reset drops it, so
 * the entity stops thinking.
 */
using ni.ai.b3;

namespace ni.ee.components
{
    public class BrainComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(BrainComponent)).getIndex();
        public Blackboard myBrain;

        public BrainComponent()
        {
        }

        public override void _sys_reset()
        {
            myBrain = null;
        }
    }
}
