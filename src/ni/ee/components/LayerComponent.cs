/*
 * Stores an integer layer for the entity; resetting the component sets it back to 0.
 */
namespace ni.ee.components
{
    public class LayerComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(LayerComponent)).getIndex();
        public int myLayer;

        public LayerComponent()
        {
        }

        public override void _sys_reset()
        {
            myLayer = 0;
        }
    }
}
