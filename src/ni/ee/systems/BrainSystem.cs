using System;
using ni.ee.components;
using ni.time;
using UnityEngine;

namespace ni.ee.systems
{
    // lets the entities' behaviour trees think once a frame; gameplay entities don't think while the gameplay is paused
    public class BrainSystem : EntitySystem
    {
        private readonly Group myGroup = Group.all(typeof(BrainComponent)).get();

        public override void update(float deltaTime)
        {
            // Loops over a snapshot array rather than the live group, since thinking trees may add
            // or remove entities.
            Entity[] entities = getEntitiesSnapshot(myGroup);
            for (int i = 0; i < entities.Length; i++)
            {
                Entity entity = entities[i];
                BrainComponent brainComponent = entity.getComponent<BrainComponent>(BrainComponent.index);
                // Entities without a brain or without a root task are skipped.
                if (brainComponent == null || brainComponent.myBrain == null || brainComponent.myBrain.getRootTask() == null)
                {
                    continue;
                }

                // While paused, only entities counted as gameplay time are held back; the others
                // keep thinking.
                if (TimeManager.isPaused && isGameplayTime(entity))
                {
                    continue;
                }

                // An exception from one tree is logged and the loop goes on, so one failing brain
                // does not stop the rest for this frame.
                try
                {
                    brainComponent.myBrain.think();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }
}
