/*
 * Base for objects that apply a tween's step value to a target and save their own type name, so
 * the serializer can recreate them by reflection.
 */
using ni.serialization;

namespace TweenEditor
{
    public abstract class TweenSetterContainer : ISerializable
    {
        protected object myTarget;

        /// <summary>
        /// the impl for tweens
        /// </summary>
        /// <param name="value">
        /// of current step
        /// </param>
        public abstract void setterImpl(object value);

        protected TweenSetterContainer() { }

        public virtual void unSerialize(JsonSerializer serializer) { }

        public virtual void serialize(JsonSerializer serializer)
        {
            // SetterColor calls this first, so the type name is written ahead of its own fields.
            serializer.add("tweenSetterType", GetType().ToString());
        }

        public virtual TweenSetterContainer setTarget(object target)
        {
            myTarget = target;
            return this;
        }
    }
}
