/*
 * Event with no data, fired after each setScreenSize call on ScreenManager.
 */
namespace ni.screen
{
	using ni.events;

	public class ChangeScreenSizeEvent : AbstractEvent
	{
	}
}
