/*
 * Holds an entity's MeshAnimator and an AutoUpdate flag; reset restores AutoUpdate to true but
 * leaves the meshAnimator reference as it is.
 */
using ni.animation.mesh;

namespace ni.ee.components
{
    public class MeshAnimatorComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(MeshAnimatorComponent)).getIndex();
        public MeshAnimator meshAnimator;
        public bool AutoUpdate = true;

        public MeshAnimatorComponent()
        {
        }

        public override void _sys_reset()
        {
            AutoUpdate = true;
        }
    }
}
