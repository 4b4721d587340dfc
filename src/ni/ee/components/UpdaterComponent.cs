/*
 * Links the entity to a BaseObject together with an update flag; resetting the component clears
 * the link and turns the flag off.
 */
using ni.game.based;

namespace ni.ee.components
{
    public class UpdaterComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(UpdaterComponent)).getIndex();
        public BaseObject myBaseObject;
        public bool myIsUpdate;

        public UpdaterComponent()
        {
        }

        public override void _sys_reset()
        {
            myBaseObject = null;
            myIsUpdate = false;
        }
    }
}
