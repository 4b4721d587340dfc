/*
 * Event carrying one flag, myPaused, set by its constructor and publicly writable.
 */
using ni.events;

namespace ni.time
{
	public class GameplayPauseEvent : AbstractEvent
	{
		public bool myPaused;

		public GameplayPauseEvent(bool paused)
		{
			myPaused = paused;
		}
	}
}
