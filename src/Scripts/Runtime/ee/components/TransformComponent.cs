/*
 * Links an entity to a Unity Transform and defines no reset of its own.
 */
using UnityEngine;

namespace ni.ee.components
{
    public class TransformComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TransformComponent)).getIndex();
        public Transform myTransform;

        public TransformComponent()
        {
        }
    }
}
