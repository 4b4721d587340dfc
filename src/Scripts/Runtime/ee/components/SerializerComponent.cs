/*
 * Holds an entity's CommonSerializer, which DotsComponent.getDotForEntity searches for named dots.
 */
using ni.serialization;

namespace ni.ee.components
{
    public class SerializerComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(SerializerComponent)).getIndex();
        public CommonSerializer mySerializer;
        
        public SerializerComponent()
        {
        }
    }
}
