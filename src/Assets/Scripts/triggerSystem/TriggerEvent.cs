/*
 * Fired on each condition callback, carrying the trigger's action, the condition passed to that
 * callback, and the trigger's own condition.
 */
using ni.serialization;
using ni.events;

using ni.utils.calc;

namespace ni.game.logic
{
	public class TriggerEvent : AbstractEvent
	{
		public string TRIGGER_ACTION;
		public ICalcCondition TRIGGER_SUB_CONDITION;
		public ICalcCondition TRIGGER_CONDITION;

		public TriggerEvent ( string triggerAction, ICalcCondition subCondition, ICalcCondition condition ): base()
		{
			TRIGGER_ACTION = triggerAction;
			TRIGGER_SUB_CONDITION = subCondition;
			TRIGGER_CONDITION = condition;
		}
	}
}
