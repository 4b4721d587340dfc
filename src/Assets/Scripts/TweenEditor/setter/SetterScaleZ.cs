using ni.tween;
using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterScaleZ : TweenSetterContainer
    {
        /**
         * constructor without initializer
         */
        public SetterScaleZ()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the z scale
         */
        public SetterScaleZ(Transform owner)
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
            (myTarget as Transform).localScale = new Vector3((myTarget as Transform).localScale.x, (myTarget as Transform).localScale.y, (float)value);
        }

        static public TweenSetter getSetterImpl(object owner)
        {
            return new TweenSetter(new SetterScaleZ((Transform)owner).setterImpl);
        }
    }
}
