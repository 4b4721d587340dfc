/*
 * Empty common base class of the event types, such as level-loaded and gameplay-pause events.
 */
namespace ni.events
{
	public abstract class AbstractEvent
	{
	}
}
