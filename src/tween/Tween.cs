/*
 * Animates one float from a start value to a finish value over a duration, passing each eased
 * value to a setter delegate on every update. The caller drives time through update, and the tween
 * clamps elapsed time at the duration. At the end it either restarts when repeatable, or flags
 * completion and fires its completion delegate. nextTween builds a follow-on tween that begins
 * where this one ends.
 */
using ni.exceptions;
using ni.tween.ease;

namespace ni.tween
{
    public class Tween : ITween
    {
        private float myCurrentTime;
        
        private float myDuration;
        private float myStartValue;
        /// <summary>
        /// Cached finish minus start, the change-in-value argument the ease function receives; for
        /// example, start 10 and finish 30 give 20.
        /// </summary>
        private float myDeltaValue;
        private float myFinishValue;
        private float myRemainingTime;
        private bool myIsCompleted;
        private TweenSetter myTweenSetter;

        private TweenCompleted myTweenCompleted;

        private bool myUseGameplayTime;
        private TweenEaseFunc myTweenFunction = EaseLinear.easeNone;
        private bool myRepeatable;

        public Tween(float duration, float startValue, float finishValue, TweenEaseFunc tweenFunction, TweenSetter tweenSetter, bool useGameplayTime = false)
        {
            // A null ease function keeps the linear default from the field initializer.
            if (tweenFunction != null)
            {
                myTweenFunction = tweenFunction;
            }

            this.myFinishValue = finishValue;
            this.myDuration = duration;
            this.myStartValue = startValue;
            this.myTweenSetter = tweenSetter;
            myDeltaValue = myFinishValue - startValue;
            myUseGameplayTime = useGameplayTime;
        }

        public ITween repeatable(bool isRepeatable)
        {
            myRepeatable = isRepeatable;
            return this;
        }

        public bool isUseGameplayTime()
        {
            return myUseGameplayTime;
        }

        public void setTweenCompletedDelegate(TweenCompleted tweenCompleted)
        {
            this.myTweenCompleted = tweenCompleted;
        }

        public void setDuration(float duration)
        {
            myDuration = duration;
        }

        public float getDuration()
        {
            return myDuration;
        }

        public float getStartValue()
        {
            return myStartValue;
        }

        public float getFinishValue()
        {
            return myFinishValue;
        }

        public TweenSetter getTweenSetter()
        {
            return myTweenSetter;
        }

        public TweenEaseFunc getTweenFunction()
        {
            return myTweenFunction;
        }

        public void rewind()
        {
            myCurrentTime = 0;
            myRemainingTime = 0;
            myIsCompleted = false;
        }

        /// <summary>
        /// The new tween starts from this tween's finish value, and finishValue goes through
        /// Convert.ToSingle. A null setter reuses this one's, a null ease becomes linear, and
        /// gameplay time is off.
        /// </summary>
        public ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null, TweenSetter tweenSetter = null)
        {
            if (tweenSetter == null)
            {
                tweenSetter = myTweenSetter;
            }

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
            // Example: duration 1, time 0.9 and delta 0.3 give time 1.2 and remaining 0.2. Time is
            // clamped back to 1, so the setter receives the value at the full duration.
            if (myCurrentTime >= myDuration)
            {
                myRemainingTime = myCurrentTime - myDuration;
                myCurrentTime = myDuration;
                if (myRepeatable)
                {
                    // Rewind zeroes both time and the overshoot, and returning skips the setter
                    // call for this update.
                    rewind();
                    return;
                }
                else
                {
                    myIsCompleted = true;
                    if (myTweenCompleted != null)
                    {
                        // The completion delegate runs before the setter receives the final value
                        // below.
                        myTweenCompleted();
                    }
                }
            }

            myTweenSetter(myTweenFunction(myCurrentTime, myDuration, myStartValue, myDeltaValue));
        }

        public void destroy()
        {
            // Only a tween not yet completed fires the delegate, so destroying a finished tween
            // calls nothing.
            bool wasCompleted = myIsCompleted;
            myIsCompleted = true;
            if (!wasCompleted && myTweenCompleted != null)
            {
                myTweenCompleted();
            }
        }
    }
}
