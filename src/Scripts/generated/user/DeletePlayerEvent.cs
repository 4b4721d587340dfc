/*
 * Event subclass storing one public integer index as given; no range check is made.
 */
namespace ni.user
{
	public class DeletePlayerEvent : ni.events.AbstractEvent
	{
		public int index;
		
		public DeletePlayerEvent(int index)
		{
			this.index = index;
		}
	}
}
