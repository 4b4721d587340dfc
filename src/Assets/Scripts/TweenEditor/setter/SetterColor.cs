/*
 * Tweens the "_Color" property of a material, reached through a Material, GameObject, Transform or
 * Renderer. setTarget records the material's current color as the start color. The end color is
 * stored together with its difference from that start, and each step passes start, difference and
 * the step value to TweenUtils.unclampedColorLerp. Only the end color is saved, so after loading,
 * the start color comes from whatever target is bound then.
 */
using ni.serialization;
using System;
using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterColor : TweenSetterContainer
    {
        private Color myInitialColor;
        /// <summary>
        /// The end color minus the start color, recomputed whenever the end color is set.
        /// </summary>
        private Color myDiffColor;
        private Color myTargetColor;

        public SetterColor() { }

        /**
         * constructor with target parameter
         *
         * @param target
         */
        public SetterColor(object target)
        {
            setTarget(target);
            // Without an explicit end color the end equals the start, so the difference stays zero
            // until unSerialize supplies one.
            myTargetColor = myInitialColor;
            myDiffColor = myTargetColor - myInitialColor;
        }

        /**
         * constructor with target and targetColor parameter
         *
         * @param target
         * @param targetColor
         */
        public SetterColor(object target, Color targetColor)
        {
            setTarget(target);
            myTargetColor = targetColor;
            myDiffColor = myTargetColor - myInitialColor;
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            // The color is saved as the decimal text of its packed ToUInt value, which unSerialize
            // parses back in base 10.
            serializer.add("targetColor", myTargetColor.ToUInt().ToString());
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            base.unSerialize(serializer);
            myTargetColor = Convert.ToUInt32(serializer.getString("targetColor", string.Empty), 10).ToColor();
            myDiffColor = myTargetColor - myInitialColor;
        }

        override public TweenSetterContainer setTarget(object target)
        {
            if (target is Material)
            {
                myTarget = target;
            }
            else if (target is GameObject)
            {
                myTarget = ((GameObject)target).GetComponent<Renderer>().material;
            }
            else if (target is Transform)
            {
                myTarget = ((Transform)target).GetComponent<Renderer>().material;
            }
            else if (target is Renderer)
            {
                myTarget = ((Renderer)target).material;
            }

            myInitialColor = (myTarget as Material).GetColor("_Color");

            return this;
        }

        /**
         * the impl for tweens
         *
         * @param value of current step
         */
        override public void setterImpl(object value)
        {
            (myTarget as Material).SetColor("_Color", TweenUtils.unclampedColorLerp(myInitialColor, myDiffColor, (float)value));
        }
    }
}
