using ni.tween;
using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterScaleX : TweenSetterContainer
    {
        /**
         * constructor without initializer
         */
        public SetterScaleX()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the x scale
         */
        public SetterScaleX(Transform owner)
        {
            myTarget = owner;
        }

        /**
         * the impl for tweens
         *
         * @param value of current step
         */
        override public void setterImpl(object value)
        {
            (myTarget as Transform).localScale = new Vector3((float)value, (myTarget as Transform).localScale.y, (myTarget as Transform).localScale.z);
        }

        static public TweenSetter getSetterImpl(object owner)
        {
            return new TweenSetter(new SetterScaleX((Transform)owner).setterImpl);
        }
    }
}
