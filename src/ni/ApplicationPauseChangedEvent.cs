/*
 * Event object that carries a readonly pause flag, set when it is constructed.
 */
namespace ni
{
	using ni.events;

	public class ApplicationPauseChangedEvent : AbstractEvent
	{
		public readonly bool pause;

		public ApplicationPauseChangedEvent(bool pause)
		{
			this.pause = pause;
		}
	}
}
