/*
 * Reports a trigger as completed by firing a TriggerCompletedEvent that carries the event and
 * message strings read from JSON. The event is fired from a zero-delay job on the job processor,
 * and complete is called right after queueing, without waiting for that job.
 */
using ni.utils.str;
using ni.ee;
using ni.game.logic.features;
using ni.@async;
using ni.serialization;
using UnityEngine;

namespace ni.game.logic.actions
{
    public class FireTriggerEventAction : ActionBase
    {
        private string myEvent;
        private string myMessage;

        public FireTriggerEventAction()
        {
        }

        public override ActionBase createInstance()
        {
            // Copies both loaded strings, so a clone fires the same event and message.
            return new FireTriggerEventAction()
            {
                myEvent = myEvent,
                myMessage = myMessage
            };
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myEvent = json.getString("event", string.Empty);
            myMessage = json.getString("message", string.Empty);
        }

        public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            Core.jobProcessor.queueJob(0, () =>
            {
                Core.eventRouter.fireEvent<TriggerCompletedEvent>(new TriggerCompletedEvent(myEvent, myMessage));
            }, "FireTriggerEventAction");
            complete();
        }
    }
}
