namespace ni.tween.ease
{
    /** Linear easing: the value moves at a constant speed.
     *  Every public static method here is a TweenEaseFunc (the tween editor lists them by reflection). */
    public static class EaseLinear
    {
        public static float easeNone(float curTime, float duration, float startValue, float deltaValue)
        {
            if (duration <= 0f)
            {
                return startValue + deltaValue;
            }
            return deltaValue * curTime / duration + startValue;
        }

        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            return easeNone(curTime, duration, startValue, deltaValue);
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            return easeNone(curTime, duration, startValue, deltaValue);
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            return easeNone(curTime, duration, startValue, deltaValue);
        }
    }
}
