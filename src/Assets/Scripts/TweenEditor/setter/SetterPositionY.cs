using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterPositionY : TweenSetterContainer
    {
        /** constructor without initializer */
        public SetterPositionY()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the y position
         */
        public SetterPositionY(Transform owner)
        {
            myTarget = owner;
        }

        /**
         * the impl for tweens
         * @param value of current step
         */
        override public void setterImpl(object value)
        {
            (myTarget as Transform).SetLocalY((float)value);
        }
    }
}
