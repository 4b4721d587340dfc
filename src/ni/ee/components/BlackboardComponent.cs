/*
 * Holds an entity's named values keyed by Str, such as the acceptedForWork mark and the
 * returnedToBase feature; a reset empties it.
 */
using ni.algo.collection;
using ni.utils.str;

namespace ni.ee.components
{
    public class BlackboardComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(BlackboardComponent)).getIndex();
        public HashMap<Str, object> myBlackboard = new HashMap<Str, object>();

        public BlackboardComponent()
        {
        }

        public override void _sys_reset()
        {
            myBlackboard.Clear();
        }
    }
}
