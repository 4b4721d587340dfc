using ni.tween;
using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterScaleY : TweenSetterContainer
    {
        /**
         * constructor without initializer
         */
        public SetterScaleY()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the y scale
         */
        public SetterScaleY(Transform owner)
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
            (myTarget as Transform).localScale = new Vector3((myTarget as Transform).localScale.x, (float)value, (myTarget as Transform).localScale.z);
        }

        static public TweenSetter getSetterImpl(object owner)
        {
            return new TweenSetter(new SetterScaleY((Transform)owner).setterImpl);
        }
    }
}
