/*
 * Finishes after a wait scheduled on the gameplay job processor. The wait is a fixed myTime, or,
 * when deltaTime is nonzero, a random time between time - deltaTime and time + deltaTime; for
 * example, 500 and 100 give 400 to 600.
 */
using ni.ee;
using ni.game.logic.features;
using ni.serialization;
using ni.@async;

namespace ni.game.logic.actions
{
    public class DelayAction : ActionBase
    {		
		private int myTime;
		private int myDeltaTime;

        /// <summary>
        /// The time argument serves direct construction; instances from createInstance start at 0
        /// and take their values from loadFromJson.
        /// </summary>
        public DelayAction(int time = 0)
        {
			myTime = time;
        }

        public override ActionBase createInstance()
        {
            return new DelayAction();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
			myTime = json.getInt ("time", 0);            
			myDeltaTime = json.getInt ("deltaTime", 0);            
        }

        public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
			base.process (feature, entity, complete);

			if (myDeltaTime != 0) {
				Core.gameplayProcessor.randomQueueJob (myTime - myDeltaTime, myTime + myDeltaTime, () => {
					complete ();
				}, "delayAction");
			}
			else {
				Core.gameplayProcessor.queueJob (myTime, () => {					
					complete ();
				}, "delayAction");			
			}
        }
    }

} // namespace ni.game.logic.actions
