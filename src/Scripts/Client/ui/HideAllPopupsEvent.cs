/*
 * Event payloads: one with no data, and one carrying a suppression flag.
 */
namespace ni.ui
{
	public class HideAllPopupsEvent : events.AbstractEvent
	{
		public HideAllPopupsEvent()
		{
		}
	}

	public class SuppressLevelPopupsEvent : events.AbstractEvent
	{
		public bool isSuppressed;

		public SuppressLevelPopupsEvent(bool isSuppressed)
		{
			this.isSuppressed = isSuppressed;
		}
	}
}
