/*
 * Event types for boosters: one carries a booster name, two flags and a name-matching check, one
 * carries no data, and one pairs a name with a group number.
 */
using ni.events;
using ni.utils.str;
namespace ni.game.gameresources.events
{
	public class BoosterEvent : AbstractEvent
	{
		public Str boosterName = Str.Empty;
		public bool isStarted;
		public bool isBoosterUsed;
		
		/// <summary>
		/// Both flags default to true, so passing only a name sets both.
		/// </summary>
		public BoosterEvent( Str boosterName, bool isStarted = true, bool isBoosterUsed = true )
		{
			this.boosterName = boosterName;
			this.isStarted = isStarted;
			this.isBoosterUsed = isBoosterUsed;
		}

		public bool check(Str action)
		{
			// Uses the Str equality operator against the given action.
			return boosterName == action;
		}
	}
	
	public class BoosterAvailableEvent : AbstractEvent
	{

	}

	public class BoosterAddEvent : AbstractEvent
	{
		public Str boosterName = Str.Empty;
		public int group;
		
		public BoosterAddEvent( Str boosterName, int group )
		{
			this.boosterName = boosterName;
			this.group = group;
		}
	}
}
