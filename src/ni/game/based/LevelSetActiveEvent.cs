/*
 * Event pairing a LevelObject with an isActive flag; the constructor sets both public fields.
 */
namespace ni.game.based
{
	using ni.events;

	public class LevelSetActiveEvent : AbstractEvent
	{
		public LevelObject levelObject;
		public bool isActive;

		public LevelSetActiveEvent(LevelObject levelObject, bool isActive)
		{
			this.levelObject = levelObject;
			this.isActive = isActive;
		}
	}
}
