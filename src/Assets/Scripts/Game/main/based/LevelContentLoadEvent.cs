/*
 * Two payload-free events signalling level pre-load and level unload.
 */
using ni.events;
using ni.game.based;

namespace ni.game.based
{
	
	public class LevelPreLoadEvent : AbstractEvent
    {
	}

	public class LevelUnLoadedEvent : AbstractEvent
	{
	}
}
