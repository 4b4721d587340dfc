/*
 * Fires a booster event chosen by the event name, with parameter1 as the booster name and
 * parameter2 parsed as the second argument. The event is fired from a zero-delay job queued on the
 * job processor, while complete is called right after queueing, so the action chain does not wait
 * for the event. Event names other than the two handled ones queue a job that does nothing.
 */
using ni.game.gameresources.events;
using ni.utils.math;
using ni.utils.str;
using ni.ee;
using ni.game.logic.features;
using ni.@async;
using ni.serialization;
using UnityEngine;

namespace ni.game.logic.actions
{
    public class FireEventAction : ActionBase
    {
        private string myEvent;
        private Str myParameter1;
        private string myParameter2;

        public FireEventAction()
        {
        }

        public override ActionBase createInstance()
        {
            // The new instance carries over only the event name.
            return new FireEventAction()
            {
                myEvent = myEvent
            };
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myEvent = json.getString("event", string.Empty);
            myParameter1 = json.getStr("parameter1");
            myParameter2 = json.getString("parameter2", string.Empty);
        }

        public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            Core.jobProcessor.queueJob(0, () =>
            {
                switch (myEvent)
                {
                    case "BoosterEvent":
                        bool enable;
                        // If parameter2 does not parse as a bool, the booster is enabled.
                        if (NIMathUtils.TryParse(myParameter2, out enable))
                        {
                            Core.eventRouter.fireEvent(new BoosterEvent(myParameter1, enable, true));
                        }
                        else
                        {
                            Core.eventRouter.fireEvent(new BoosterEvent(myParameter1, true, true));
                        }
                        break;
                    case "BoosterAddEvent":
                        int amount;
                        // BoosterAddEvent needs a numeric amount; an unparsable parameter2 only
                        // logs a warning and fires nothing.
                        if (NIMathUtils.TryParse(myParameter2, out amount))
                        {
                            Core.eventRouter.fireEvent(new BoosterAddEvent(myParameter1, amount));
                        }
                        else
                        {
                            log.warn("FireEventAction warning: can't parse parameter2 as int, BoosterAddEvent was not fired");
                        }
                        break;
                    default:
                        break;
                }
            }, "FireEventAction");
            // Called right after queueing, without waiting for the queued job.
            complete();
        }
    }
}
