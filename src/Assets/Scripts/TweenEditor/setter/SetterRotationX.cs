using UnityEngine;

namespace TweenEditor.setter
{
    /// <summary>
    /// Tween setter that drives only the X Euler angle of the target's local rotation.
    /// </summary>
    public class SetterRotationX : TweenSetterContainer
    {
        private Vector3 myLastEuler;
        private Quaternion myLastRotation;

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
            Quaternion current = (myTarget as Transform).localRotation;
            // Reading eulerAngles back can return a different but equivalent triple, with x
            // wrapped into 0 to 360. Reusing the last written angles keeps x continuous while
            // nothing else has rotated the target.
            Vector3 euler = (current == myLastRotation) ? myLastEuler : current.eulerAngles;
            // The value must be a boxed float; any other boxed type throws on unboxing.
            euler.x = (float)value;
            myLastEuler = euler;
            myLastRotation = Quaternion.Euler(euler);
            (myTarget as Transform).localRotation = myLastRotation;
        }
    }
}
