/*
 * Event object carrying a single public isDarken flag set by its constructor.
 */
using ni.events;

namespace ni.manuscript.expressions.functions
{

    public class DarkenEvent : AbstractEvent
    {
        public bool isDarken;

        public DarkenEvent(bool isDarken)
        {
            this.isDarken = isDarken;
        }
    }
}
