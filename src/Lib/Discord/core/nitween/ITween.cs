/*
 * Declares delegates for easing, applying a value and signalling completion, plus a tween
 * interface that is advanced by update, can be rewound, repeated and destroyed, and chains a
 * follow-on tween through nextTween.
 */
namespace ni.tween {
    public delegate float TweenEaseFunc(float curTime, float duration, float startValue, float deltaValue);

    public delegate void TweenSetter(object value);
    public delegate void TweenCompleted();

    public interface ITween {
        void rewind();
        bool isCompleted();
        float remainingTime();
        void update(float deltaTime);
        void destroy();
        ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null, TweenSetter tweenSetter = null);

        void setTweenCompletedDelegate(TweenCompleted tweenCompleted);

        void setDuration(float duration);

        bool isUseGameplayTime();

        ITween repeatable(bool isRepeatable);
    }

}
