/*
 * An AbstractEvent that carries a list of CalcVarBase values together with a Vector3 position,
 * both set by the constructor.
 */
using System.Collections.Generic;
using ni.events;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.workqueue {
    public class ResourcesRemovedEvent : AbstractEvent {
        public List<CalcVarBase> RESOURCES;
        /// <summary>
        /// Vector3 is a struct, so this field keeps its own copy of the position passed in.
        /// </summary>
        public Vector3 POSITION;

        public ResourcesRemovedEvent(List<CalcVarBase> resources, Vector3 position) {
            this.RESOURCES = resources;
            this.POSITION = position;
        }
    }
}
