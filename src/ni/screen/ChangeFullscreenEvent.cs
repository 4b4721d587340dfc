/*
 * Event with no data, fired when ScreenManager sees the fullscreen mode change.
 */
namespace ni.screen
{
	using ni.events;

	public class ChangeFullscreenEvent : AbstractEvent
	{
	}
}
