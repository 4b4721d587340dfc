/*
 * Event that carries a produced amount of a named resource, with the producing object optional and
 * null when it is not given.
 */
using ni.events;
using ni.game.based;
using ni.utils.str;

namespace ni.game.gameresources.events
{
    public class ResourceProducedEvent : AbstractEvent
    {
        public Str RESOURCE_NAME;
        public BaseObject RESOURCE_PRODUCER;
        public float AMOUNT;

        public ResourceProducedEvent(Str resourceName, float amount, BaseObject producer = null)
        {
            this.RESOURCE_NAME = resourceName;
            this.RESOURCE_PRODUCER = producer;
            this.AMOUNT = amount;
        }    
    }
}
