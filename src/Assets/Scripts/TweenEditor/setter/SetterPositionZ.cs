using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterPositionZ : TweenSetterContainer
    {
        /** constructor without initializer */
        public SetterPositionZ()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the z position
         */
        public SetterPositionZ(Transform owner)
        {
            myTarget = owner;
        }

        /**
         * the impl for tweens
         * @param value of current step
         */
        override public void setterImpl(object value)
        {
            (myTarget as Transform).SetLocalZ((float)value);
        }
    }
}
