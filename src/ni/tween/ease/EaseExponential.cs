/*
 * Exponential curves: 2^(10(t - 1)) on the way in and 1 - 2^(-10 t) on the way out. Neither
 * formula reaches exactly 0 or 1 at the ends, so each method pins its end points with explicit
 * checks.
 */
using System;

namespace ni.tween.ease
{
    /** Exponential easing (2^(10 t)).
     *  Every public static method here is a TweenEaseFunc (the tween editor lists them by reflection). */
    public static class EaseExponential
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            // At the start the formula gives 2^-10, about 0.001 of the change rather than 0, so
            // the start value is returned directly.
            if (curTime <= 0f)
            {
                return startValue;
            }
            return deltaValue * (float) Math.Pow(2, 10 * (curTime / duration - 1)) + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            // At curTime = duration the formula would give only 1 - 2^-10 of the change; this
            // check also stops a zero duration before the division when curTime is 0 or more.
            if (curTime >= duration)
            {
                return startValue + deltaValue;
            }
            return deltaValue * (1f - (float) Math.Pow(2, -10 * curTime / duration)) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime >= duration)
            {
                return startValue + deltaValue;
            }
            if (curTime <= 0f)
            {
                return startValue;
            }
            // t runs from 0 to 2 over the whole duration; with the second half shifted back to
            // 0..1, both halves give half the change at the midpoint.
            float t = curTime / (duration / 2f);
            if (t < 1f)
            {
                return deltaValue / 2f * (float) Math.Pow(2, 10 * (t - 1)) + startValue;
            }
            t -= 1f;
            return deltaValue / 2f * (2f - (float) Math.Pow(2, -10 * t)) + startValue;
        }
    }
}
