using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterRotationX : TweenSetterContainer
    {
        /**
         * constructor without initializer
         */
        public SetterRotationX()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the x rotation
         */
        public SetterRotationX(Transform owner)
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
            Vector3 euler = (myTarget as Transform).localRotation.eulerAngles;
            (myTarget as Transform).localRotation = Quaternion.Euler((float)value, euler.y, euler.z);
        }
    }
}
