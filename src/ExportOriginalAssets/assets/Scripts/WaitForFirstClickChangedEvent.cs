/*
 * Defines an event whose single public boolean is copied from its constructor argument.
 */
namespace dracula
{
	using ni.events;
	public class WaitForFirstClickChangedEvent : AbstractEvent
	{
		public bool waitForFirstClick;
		public WaitForFirstClickChangedEvent(bool waitForFirstClick)
		{
			this.waitForFirstClick = waitForFirstClick;
		}
	}
}
