/*
 * Runs the feature's actions whenever a TriggerCompletedEvent names the configured "event" string.
 * bind registers the listener and keeps its holder on the entity blackboard, and unbind unlistens
 * and removes it.
 */
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.features
{
	public class OnTriggerEventFeature : FeatureBase
	{
		private static readonly Str str_OnTriggerEventFeatureData = Str.create("AutoCheckCostFeatureData");

		private Str myTriggerEvent;

		public OnTriggerEventFeature()
		{
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myTriggerEvent = json.getStr("event");
		}

		public override void bind(VersionedEntity entity)
		{
			base.bind(entity);
			BlackboardComponent bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			// Dropping a listener left by an earlier bind keeps one trigger from running the
			// actions twice.
			IListenerHolder h = bbc.myBlackboard[str_OnTriggerEventFeatureData] as IListenerHolder;
			if (h != null)
			{
				h.unlisten();
			}

			bbc.myBlackboard[str_OnTriggerEventFeatureData] = Core.eventRouter.registerListener<TriggerCompletedEvent>(
				action =>
				{
					if (action.TRIGGER_ACTION.Equals(myTriggerEvent.String))
					{
						// A null completion is passed, so nothing waits for these actions to
						// finish.
						doActions(entity, null);
					}
				},
				false);
		}

		public override void unbind(VersionedEntity entity)
		{
			base.unbind(entity);
			BlackboardComponent bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			IListenerHolder h = bbc.myBlackboard[str_OnTriggerEventFeatureData] as IListenerHolder;
			if (h != null)
			{
				h.unlisten();
				bbc.myBlackboard.Remove(str_OnTriggerEventFeatureData);
			}
		}
	}
}
