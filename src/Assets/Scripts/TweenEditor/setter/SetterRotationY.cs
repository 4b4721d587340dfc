using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterRotationY : TweenSetterContainer
    {
        /**
         * constructor without initializer
         */
        public SetterRotationY()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the y rotation
         */
        public SetterRotationY(Transform owner)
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
            (myTarget as Transform).localRotation = Quaternion.Euler(euler.x, (float)value, euler.z);
        }
    }
}
