/*
 * Takes an entity down in a fixed order. The descriptor is unbound first, while the entity and its
 * components still exist. Then its Unity object is destroyed, and last the entity is removed from
 * the engine. A null or dead entity is ignored.
 */
using ni.ee.components;
using ni.game.based;
using UnityEngine;

namespace ni.ee.policies
{
    // unbinds the entity's descriptor (its features let go of the level), destroys its game object and removes the entity from its engine
    public class DestroyEntityPolicy : EntityPolicy
    {
        public override void apply(VersionedEntity entity)
        {
            if (entity == null || !entity.isAlive())
            {
                return;
            }

            GameObjectDescriptorComponent descriptor = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (descriptor != null && descriptor.myGameObjectDescriptor != null)
            {
                descriptor.myGameObjectDescriptor.unbind(entity);
            }

            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            if (transformComponent != null && transformComponent.myTransform != null)
            {
                Transform transform = transformComponent.myTransform;
                // The component lets go of the transform before the object is destroyed, so it
                // never points at a destroyed object.
                transformComponent.myTransform = null;

                BaseObject baseObject = transform.GetComponent<BaseObject>();
                if (baseObject != null)
                {
                    // A BaseObject goes through its own destroy; any other game object is
                    // destroyed with Unity's Object.Destroy.
                    baseObject.destroy();
                }
                else
                {
                    Object.Destroy(transform.gameObject);
                }
            }

            Core.entityEngine.removeEntity(entity);
        }
    }
}
