/*
 * Quadratic easing curves that map elapsed time to a value moving from startValue to startValue +
 * deltaValue. Each method divides curTime by duration and returns the end value straight away when
 * duration is zero or negative, which avoids dividing by zero. curTime is not clamped, so times
 * outside 0..duration give values outside the range.
 */
namespace ni.tween.ease
{
    /** Quadratic easing (t^2).
     *  Every public static method here is a TweenEaseFunc (the tween editor lists them by reflection). */
    public static class EaseQuadratic
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            float t = curTime / duration;
            return deltaValue * t * t + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            float t = curTime / duration;
            // Equals deltaValue * (2t - t^2), which starts fast and slows to zero speed at t = 1;
            // with t = 0.5 the result is 0.75 * deltaValue.
            return -deltaValue * t * (t - 2f) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            // t is measured in half-durations, so the first half of the time (t < 1) uses the
            // ease-in curve on half the change.
            float t = curTime / (duration / 2f);
            if (t < 1f)
            {
                return deltaValue / 2f * t * t + startValue;
            }
            t -= 1f;
            // Second half, with t shifted back to 0..1: duration 2, curTime 1.5 gives t = 0.5 and
            // -deltaValue / 2 * (-1.75), so 0.875 * deltaValue.
            return -deltaValue / 2f * (t * (t - 2f) - 1f) + startValue;
        }
    }
}
