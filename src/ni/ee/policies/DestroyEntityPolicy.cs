using ni.ee.components;
using ni.game.based;
using UnityEngine;

namespace ni.ee.policies
{
    // destroys the entity's game object and removes the entity from its engine
    public class DestroyEntityPolicy : EntityPolicy
    {
        public override void apply(VersionedEntity entity)
        {
            if (entity == null || !entity.isAlive())
            {
                return;
            }

            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            if (transformComponent != null && transformComponent.myTransform != null)
            {
                Transform transform = transformComponent.myTransform;
                transformComponent.myTransform = null;

                BaseObject baseObject = transform.GetComponent<BaseObject>();
                if (baseObject != null)
                {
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
