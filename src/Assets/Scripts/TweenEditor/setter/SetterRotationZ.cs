using UnityEngine;

namespace TweenEditor.setter
{
    public class SetterRotationZ : TweenSetterContainer
    {
        /**
         * constructor without initializer
         */
        public SetterRotationZ()
        {
            myTarget = null;
        }

        /**
         * @param owner the owner of the z rotation
         */
        public SetterRotationZ(Transform owner)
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
            (myTarget as Transform).localRotation = Quaternion.Euler(euler.x, euler.y, (float)value);
        }
    }
}
