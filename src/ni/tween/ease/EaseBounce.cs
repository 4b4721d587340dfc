/*
 * Bounce curve made of four parabola pieces on t = curTime / duration. easeIn mirrors easeOut in
 * time and value, and easeInOut plays easeIn over the first half and easeOut over the second, each
 * scaled to half the change.
 */
namespace ni.tween.ease
{
    /** Bouncing easing: the value bounces off its end (easeOut), its start (easeIn) or both.
     *  Every public static method here is a TweenEaseFunc (the tween editor lists them by reflection). */
    public static class EaseBounce
    {
        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            // A zero or negative duration jumps straight to the end value.
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            float t = curTime / duration;
            // Since 2.75 squared is 7.5625, the first piece reaches exactly 1 at t = 1/2.75, and
            // the second starts at 7.5625·(0.5/2.75)^2 + 0.75 = 1, so each piece meets the end
            // value and rebounds to a smaller dip.
            if (t < 1f / 2.75f)
            {
                return deltaValue * (7.5625f * t * t) + startValue;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return deltaValue * (7.5625f * t * t + 0.75f) + startValue;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return deltaValue * (7.5625f * t * t + 0.9375f) + startValue;
            }
            // At t = 1 the last piece gives 7.5625·(0.125/2.75)^2 + 0.984375 = 1, so the curve
            // ends on startValue + deltaValue.
            t -= 2.625f / 2.75f;
            return deltaValue * (7.5625f * t * t + 0.984375f) + startValue;
        }

        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            // Runs easeOut backwards in time and flips it upside down, so the bounces come near
            // the start.
            return deltaValue - easeOut(duration - curTime, duration, 0f, deltaValue) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            if (curTime < duration / 2f)
            {
                return easeIn(curTime * 2f, duration, 0f, deltaValue) * 0.5f + startValue;
            }
            // The second half starts at curTime = duration/2, where easeOut gives 0; adding half
            // the change makes the halves meet at the midpoint.
            return easeOut(curTime * 2f - duration, duration, 0f, deltaValue) * 0.5f + deltaValue * 0.5f + startValue;
        }
    }
}
