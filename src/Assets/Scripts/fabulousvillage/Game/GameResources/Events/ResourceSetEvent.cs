/*
 * Event that carries the new value of a named resource as an IComparable, so int and float values
 * can both be passed.
 */
using System;
using ni.events;
using ni.utils.str;

namespace ni.game.gameresources.events
{
    public class ResourceSetEvent : AbstractEvent
    {
        public Str RESOURCE_NAME = Str.Empty;
        /// <summary>
        /// Both defaults are replaced by the constructor, which is the only way the event is built
        /// here.
        /// </summary>
        public IComparable AMOUNT = 0;

        public ResourceSetEvent(Str resourceName, IComparable amount)
        {
            this.RESOURCE_NAME = resourceName;
            this.AMOUNT = amount;
        }
    }
}
