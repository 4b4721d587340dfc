/*
 * Waits a number of milliseconds, read from "time", by counting down the deltaTime passed to each
 * execute call. It completes once the remaining time drops below zero.
 */
namespace ni.manuscript.expressions
{
	using ni.serialization;

    public class DelayExpression : BaseExpression
    {
        private int myTime;
        private float myFloatTime;
        private float myRemainingTime;
        
        public DelayExpression() : base("delay")
        {
        }

        #region Implementation of IManuscriptExpression

        public override IManuscriptExpression create()
        {
            return new DelayExpression();
        }
        
        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("time", myTime);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            base.unSerialize(serializer);
            myTime = serializer.getInt("time", 0);
            // Converted to seconds once, e.g. 1500 becomes 1.5, and the countdown starts full.
            myFloatTime = myTime / 1000f;
            myRemainingTime = myFloatTime;
        }

        /// <summary>
        /// With 1.5 s and 0.5 s steps, the calls leave 1.0, 0.5, 0.0 and then -0.5, so only the
        /// fourth call completes. The countdown is then refilled so the delay can run again.
        /// </summary>
        public override bool execute(Manuscript script, float deltaTime)
        {
            myRemainingTime -= deltaTime;
            if (myRemainingTime < 0)
            {
                myRemainingTime = myFloatTime;
                return true;
            }
            return false;
        }
        #endregion
    }
}
