/*
 * Event subclass carrying one integer index, supplied through its constructor.
 */
namespace ni.user
{
	public class ChangePlayerEvent : ni.events.AbstractEvent
	{
		public int index;
		
		public ChangePlayerEvent(int index)
		{
			this.index = index;
		}
	}
}
