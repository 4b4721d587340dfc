/*
 * Each frame, every auto-updated mesh animator is advanced with both the frame's delta and the
 * gameplay delta. Before that, its camera index is switched when the entity's orientation maps to
 * a different camera.
 */
using ni.animation.mesh;
using ni.ee.components;
using ni.time;

namespace ni.ee.systems
{
    // plays the entities' mesh animators and turns them to the camera of their Orientation8PositionsComponent
    public class MeshAnimationSystem : EntitySystem
    {
        private readonly Group myGroup = Group.all(typeof(MeshAnimatorComponent)).get();

        public override void update(float deltaTime)
        {
            // Read once per frame and passed, together with the system's own delta, to every
            // animator.
            float gameplayDeltaTime = TimeManager.getDeltaTime(true);
            Entity[] entities = getEntitiesSnapshot(myGroup);
            for (int i = 0; i < entities.Length; i++)
            {
                Entity entity = entities[i];
                MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                // Animators whose component has AutoUpdate off are not advanced here.
                if (meshAnimatorComponent == null || meshAnimatorComponent.meshAnimator == null || !meshAnimatorComponent.AutoUpdate)
                {
                    continue;
                }

                MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;

                Orientation8PositionsComponent orientationComponent = entity.getComponent<Orientation8PositionsComponent>(Orientation8PositionsComponent.index);
                // A real orientation of -1 leaves the camera as it is.
                if (orientationComponent != null && orientationComponent.myRealOrientation != -1)
                {
                    int camera = orientationComponent.convertOrientation();
                    // setCameraIndex is called only when the converted camera differs from the
                    // stored one, which is then saved, so an unchanged orientation costs no call.
                    if (camera != orientationComponent.myOrientation)
                    {
                        orientationComponent.myOrientation = camera;
                        meshAnimator.setCameraIndex(camera);
                    }
                }

                meshAnimator.update(deltaTime, gameplayDeltaTime);
            }
        }
    }
}
