/*
 * Cubic curves on t = curTime / duration: easeIn rises as t^3, easeOut as (t-1)^3 + 1, and
 * easeInOut joins half-size copies of both at the midpoint.
 */
namespace ni.tween.ease
{
    /** Cubic easing (t^3).
     *  Every public static method here is a TweenEaseFunc (the tween editor lists them by reflection). */
    public static class EaseCubic
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            // A zero or negative duration jumps straight to the end value.
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            float t = curTime / duration;
            return deltaValue * t * t * t + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            // Shifting t by -1 gives a cubic from -1 at the start to 0 at the end, and adding 1
            // maps it to 0..1 with the fast part first; at t = 0.5 this gives 0.875 of the change.
            float t = curTime / duration - 1f;
            return deltaValue * (t * t * t + 1f) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            float t = curTime / (duration / 2f);
            if (t < 1f)
            {
                return deltaValue / 2f * t * t * t + startValue;
            }
            // t runs from 1 to 2 here, and shifting it by 2 gives -1..0; at the midpoint (t = 1)
            // both halves give half the change.
            t -= 2f;
            return deltaValue / 2f * (t * t * t + 2f) + startValue;
        }
    }
}
