/*
 * Announces a trigger whose condition held when rechecked, with its action and optional parameter.
 */
using ni.events;

namespace ni.game.logic
{
	public class TriggerCompletedEvent : AbstractEvent
	{
		public string TRIGGER_ACTION;
		public object myParameter;

		public TriggerCompletedEvent ( string triggerAction, object parameter=null ): base()
		{
			TRIGGER_ACTION = triggerAction;
			myParameter = parameter;
		}
	}
}
