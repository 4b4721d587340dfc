using System;
using System.Collections.Generic;
using ni.tween.ease;
using UnityEngine;

namespace TweenEditor
{
    public static class TweenUtils
    {
        /** the ease groups the editor offers; each public static method of a group is a TweenEaseFunc */
        public static readonly List<Type> easeTypelist = new List<Type>
        {
            typeof(EaseLinear),
            typeof(EaseQuadratic),
            typeof(EaseCubic),
            typeof(EaseExponential),
            typeof(EaseBounce)
        };

        /**
         * color at the given step of a tween from initialColor by diffColor; the step is not clamped,
         * so eases going out of 0..1 (bounce, exponential) overshoot the target color as they do for positions
         *
         * @param initialColor color at step 0
         * @param diffColor target color minus initial color
         * @param value step of the tween
         */
        public static Color unclampedColorLerp(Color initialColor, Color diffColor, float value)
        {
            return new Color(initialColor.r + diffColor.r * value,
                initialColor.g + diffColor.g * value,
                initialColor.b + diffColor.b * value,
                initialColor.a + diffColor.a * value);
        }
    }
}
