/*
 * Event fired whenever the craft popup hides; it carries no data.
 */
using ni.events;
using ni.utils.str;
namespace dracula.ui
{
	public class HideCraftPopupEvent : AbstractEvent
	{
		public HideCraftPopupEvent()
		{
		}
	}
}
