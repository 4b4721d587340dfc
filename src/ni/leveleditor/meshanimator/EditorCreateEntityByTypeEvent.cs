/*
 * Event payload that pairs an Entity with a MeshAnimatorImpl, so both reach listeners together in
 * one fired event.
 */
using ni.events;
using ni.ee;
using ni.utils;
using ni.game.based;
using ni.animation.mesh;

namespace ni.leveleditor.meshanimator
{
    public class EditorCreateEntityByTypeEvent : AbstractEvent
    {
        public Entity entity;
        public MeshAnimatorImpl meshAnimator;
        public EditorCreateEntityByTypeEvent(Entity entity, MeshAnimatorImpl meshAnimator)
        {
            this.entity = entity;
            this.meshAnimator = meshAnimator;
        }
    }
}
