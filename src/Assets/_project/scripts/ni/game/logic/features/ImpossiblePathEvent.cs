/*
 * A payload-free event derived from AbstractEvent, so its type alone carries the signal.
 */
using ni.events;

namespace ni.game.logic.features {
    public class ImpossiblePathEvent : AbstractEvent {
        public ImpossiblePathEvent() {
        }
    }
}
