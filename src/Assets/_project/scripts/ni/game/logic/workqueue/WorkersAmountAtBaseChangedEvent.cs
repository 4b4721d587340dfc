/*
 * Event carrying a worker role and that role's at-base worker count, as broadcast by
 * UnitWorkQueue.
 */
using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue {
    public class WorkersAmountAtBaseChangedEvent : AbstractEvent {
        public Str ROLE;
        public int AMOUNT;

        public WorkersAmountAtBaseChangedEvent(Str role, int amount) {
            this.ROLE = role;
            this.AMOUNT = amount;
        }
    }
}
