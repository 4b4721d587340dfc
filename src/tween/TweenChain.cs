/*
 * Plays a list of ITween entries one after another, feeding each update's time to the current
 * entry and advancing when it reports completion. Time left over from a finished entry passes to
 * the next one within the same update, so a large delta can step through several short entries.
 * Entries can be appended directly or derived from the last entry with nextTween. When the last
 * entry ends, the chain restarts, or completes and fires its delegate.
 */
using System.Collections.Generic;

namespace ni.tween
{
    public class TweenChain : ITween
    {
        /// <summary>
        /// Index of the entry being played; equals the count once a non-repeating chain has
        /// finished.
        /// </summary>
        private int myCurrentTween;
        private List<ITween> myTweens = new List<ITween>();
        private bool myIsCompleted;
        private float myRemainingTime;
        private bool myRepeatable;
        private bool myUseGameplayTime;
        private TweenCompleted myTweenCompleted;

        public TweenChain(bool useGameplayTime = false)
        {
            myUseGameplayTime = useGameplayTime;
        }

        public TweenChain(ITween tween, bool useGameplayTime = false)
        {
            myUseGameplayTime = useGameplayTime;
            myTweens.Add(tween);
        }

        public TweenChain(ITween[] tweens, bool useGameplayTime = false)
        {
            myUseGameplayTime = useGameplayTime;
            myTweens.AddRange(tweens);
        }

        /// <summary>
        /// This overload leaves gameplay time at its default of false.
        /// </summary>
        public TweenChain(ITween first, ITween second, params ITween[] others)
        {
            myTweens.Add(first);
            myTweens.Add(second);
            myTweens.AddRange(others);
        }

        /// <summary>
        /// Returns the live list, so changes made through it alter the chain.
        /// </summary>
        public List<ITween> getTweens()
        {
            return myTweens;
        }
        
        public bool isUseGameplayTime()
        {
            return myUseGameplayTime;
        }

        public void rewind()
        {
            myCurrentTween = 0;
            myRemainingTime = 0;
            myIsCompleted = false;
            for (int i = 0; i < myTweens.Count; i++)
            {
                myTweens[i].rewind();
            }
        }

        public ITween addTween(ITween tween)
        {
            myTweens.Add(tween);
            return tween;
        }

        public T addTween<T>(T tween) where T : ITween
        {
            myTweens.Add(tween);
            return tween;
        }

        public ITween repeatable(bool isRepeatable)
        {
            myRepeatable = isRepeatable;
            return this;
        }

        public ITween repeatable()
        {
            return repeatable(true);
        }

        public TweenChain chain(ITween tween)
        {
            myTweens.Add(tween);
            return this;
        }

        public TweenChain chain(float duration, object finishValue, TweenEaseFunc tweenFunction = null,
            TweenSetter tweenSetter = null)
        {
            nextTween(duration, finishValue, tweenFunction, tweenSetter);
            return this;
        }

        public ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null,
            TweenSetter tweenSetter = null)
        {
            // Needs at least one entry; on an empty list the index -1 throws.
            ITween lastTween = myTweens[myTweens.Count - 1];
            ITween tween = lastTween.nextTween(duration, finishValue, tweenFunction, tweenSetter);
            addTween(tween);

            return tween;
        }

        public void update(float deltaTime)
        {
            // Covers both an empty chain and a finished one: each ignores further updates.
            if (myCurrentTween >= myTweens.Count)
            {
                return;
            }

            float remainingTime = deltaTime;
            while (true)
            {
                ITween current = myTweens[myCurrentTween];
                current.update(remainingTime);
                // A repeatable Tween rewinds instead of completing, so the chain never moves past
                // it.
                if (current.isCompleted())
                {
                    myCurrentTween++;
                    if (myCurrentTween < myTweens.Count)
                    {
                        // The next entry is reset before it first receives time, so an entry
                        // reused from an earlier pass starts fresh.
                        myTweens[myCurrentTween].rewind();
                    }

                    if (myCurrentTween == myTweens.Count)
                    {
                        if (myRepeatable)
                        {
                            // Restarting resets every entry, and leftover time from this update is
                            // not carried into the new pass.
                            rewind();
                        }
                        else
                        {
                            myIsCompleted = true;
                            if (myTweenCompleted != null)
                            {
                                myTweenCompleted();
                            }

                            myRemainingTime = current.remainingTime();
                        }
                        break;
                    }

                    // Example: entries of 1 second each, with the first at 0.9 and a delta of 0.3.
                    // The first ends with 0.2 left, and the loop updates the second with 0.2.
                    remainingTime = current.remainingTime();
                }
                else
                {
                    break;
                }
            }
        }

        public float remainingTime()
        {
            return myRemainingTime;
        }

        public bool isCompleted()
        {
            return myIsCompleted;
        }

        public void destroy()
        {
            // Only flags completion; entries are left as they are, and the delegate is not called.
            myIsCompleted = true;
        }

        public void setTweenCompletedDelegate(TweenCompleted tweenCompleted)
        {
            myTweenCompleted = tweenCompleted;
        }

        public void setDuration(float duration)
        {
            throw new System.NotSupportedException();
        }
    }
}
