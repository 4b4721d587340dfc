using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	// a work was queued for the units of the role
	public class WorkAcceptedEvent : AbstractEvent
	{
		/// <summary>
		/// Identifies the units the work was queued for.
		/// </summary>
		public Str worker;

		public WorkAcceptedEvent(Str worker)
		{
			this.worker = worker;
		}
	}
}
