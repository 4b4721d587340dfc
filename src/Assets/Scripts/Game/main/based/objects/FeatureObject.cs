/*
 * Base object whose serialized form is only its runtime class name; unserializing reads nothing
 * back.
 */
using ni.ee;
using ni.utils.str;

namespace ni.game.based
{
	
	public class FeatureObject : BaseObject
    {
        protected FeatureObject()
        {
        }

        public override void serialize(ni.serialization.JsonSerializer serializer)
        {
            serializer.add("class", GetType().ToString());
        }

		protected override void _unSerializeImpl(ni.serialization.JsonSerializer serializer, bool callOnCreate)
        {
        }
    }

}
