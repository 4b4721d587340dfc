/*
 * On every update, walks a snapshot of the entities that have a TransformDataComponent and calls
 * _system_updateTransform on each component found. Entities whose lookup returns null are skipped.
 */
using ni.ee.components;

namespace ni.ee.systems
{
    // writes the changed TransformDataComponents to their Unity transforms
    public class TransformSystem : EntitySystem
    {
        private readonly Group myGroup = Group.all(typeof(TransformDataComponent)).get();

        public override void update(float deltaTime)
        {
            Entity[] entities = getEntitiesSnapshot(myGroup);
            for (int i = 0; i < entities.Length; i++)
            {
                TransformDataComponent transformDataComponent = entities[i].getComponent<TransformDataComponent>(TransformDataComponent.index);
                if (transformDataComponent != null)
                {
                    transformDataComponent._system_updateTransform();
                }
            }
        }
    }
}
