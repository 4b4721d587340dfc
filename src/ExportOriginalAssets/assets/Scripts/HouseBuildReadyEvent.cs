/*
 * Declares a field-free event type, so its type alone is the signal.
 */
namespace dracula
{
	using ni.events;

	public class HouseBuildReadyEvent : AbstractEvent
	{
	}
}
