/*
 * An AbstractEvent that carries a list of CalcVarBase values; the constructor stores the caller's
 * list reference, not a copy.
 */
using System.Collections.Generic;
using ni.events;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.workqueue {
    public class RefundCostEvent : AbstractEvent {
        public List<CalcVarBase> RESOURCES;

        public RefundCostEvent(List<CalcVarBase> resources) {
            this.RESOURCES = resources;
        }
    }
}
