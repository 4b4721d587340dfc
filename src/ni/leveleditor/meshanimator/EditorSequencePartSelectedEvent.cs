/*
 * Event carrying a MeshAnimator; the properties window rebuilds its panels whenever it receives
 * one.
 */
using ni.events;
using ni.animation.mesh;

namespace ni.leveleditor.meshanimator 
{
    public class EditorSequencePartSelectedEvent : AbstractEvent 
    {
        public MeshAnimator meshAnimator;
        public EditorSequencePartSelectedEvent(MeshAnimator meshAnimator)
        { 
            this.meshAnimator = meshAnimator;
        }
    }
}
