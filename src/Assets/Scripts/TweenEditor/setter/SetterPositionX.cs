using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterPositionX : TweenSetterContainer
    {
        /**
         * constructor without initializer
         */
        public SetterPositionX()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the x position
         */
        public SetterPositionX(object owner)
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
            (myTarget as Transform).SetLocalX((float)value);
        }
    }
}
