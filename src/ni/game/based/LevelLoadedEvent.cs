/*
 * Event holding one LevelObject, given at construction and kept in a public field.
 */
namespace ni.game.based
{
	using ni.events;

	public class LevelLoadedEvent : AbstractEvent
	{
		public LevelObject levelObject;

		public LevelLoadedEvent(LevelObject levelObject)
		{
			this.levelObject = levelObject;
		}
	}
}
