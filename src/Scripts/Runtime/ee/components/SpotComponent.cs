/*
 * Links an entity to a Spot and defines no reset of its own.
 */
using ni.game.based;

namespace ni.ee.components
{
    public class SpotComponent : EntityComponent
    {
        public Spot mySpot;

        public static int index = ComponentType.getFor(typeof(SpotComponent)).getIndex();

        public SpotComponent()
        {
        }
    }
}
