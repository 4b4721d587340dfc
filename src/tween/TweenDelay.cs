/*
 * Waits for a set duration without producing values, then flags completion and calls the
 * completion delegate, so a chain can pause between animated entries.
 */
using ni.exceptions;

namespace ni.tween
{
    public class TweenDelay : ITween
    {
        private float myCurrentTime;
        private float myDuration;

        /// <summary>
        /// Never changes during the delay; it only becomes the start value of a tween created by
        /// nextTween.
        /// </summary>
        private float myFinishValue;

        private float myRemainingTime;
        private bool myIsCompleted;
        private bool myUseGameplayTime;
        private TweenSetter myTweenSetter;
        private TweenCompleted myTweenCompleted;

        /// <summary>
        /// The ease function is accepted but never stored, and the setter is kept only to pass to a
        /// following tween.
        /// </summary>
        public TweenDelay(float duration, float finishValue = 0, TweenEaseFunc tweenFunction = null,
            TweenSetter tweenSetter = null, bool useGameplayTime = false)
        {
            myFinishValue = finishValue;
            myDuration = duration;
            myTweenSetter = tweenSetter;
            myUseGameplayTime = useGameplayTime;
        }
        
        public bool isUseGameplayTime()
        {
            return myUseGameplayTime;
        }

        public void setTweenCompletedDelegate(TweenCompleted tweenCompleted)
        {
            myTweenCompleted = tweenCompleted;
        }

        public void setDuration(float duration)
        {
            myDuration = duration;
        }

        public ITween repeatable(bool isRepeatable)
        {
            // Always throws, so a delay can't be made repeatable.
            throw new IllegalArgumentException("It leads to endless loop of delay");
        }

        public void rewind()
        {
            myCurrentTime = 0;
            myRemainingTime = 0;
            myIsCompleted = false;
        }

        public ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null,
            TweenSetter tweenSetter = null)
        {
            if (tweenSetter == null)
            {
                tweenSetter = myTweenSetter;
            }

            // Matches Tween.nextTween: a null setter reuses this one's, a null ease becomes
            // linear, and gameplay time is off.
            return new Tween(duration, myFinishValue, System.Convert.ToSingle(finishValue), tweenFunction, tweenSetter, false);
        }

        public bool isCompleted()
        {
            return myIsCompleted;
        }

        public float remainingTime()
        {
            return myRemainingTime;
        }

        public void update(float deltaTime)
        {
            myCurrentTime += deltaTime;
            // Overshoot past the duration is kept for a chain to pass on; for example, duration 2,
            // time 1.5 and delta 1 leave 0.5.
            if (myCurrentTime >= myDuration)
            {
                myRemainingTime = myCurrentTime - myDuration;
                myCurrentTime = myDuration;
                myIsCompleted = true;
                if (myTweenCompleted != null)
                {
                    myTweenCompleted();
                }
            }
        }

        public void destroy()
        {
            // Marks completion without calling the delegate.
            myIsCompleted = true;
        }
    }
}
