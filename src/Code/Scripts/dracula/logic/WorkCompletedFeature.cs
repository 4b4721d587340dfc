/*
 * Wraps a feature's completion so that finishing a building or upgrade records the real time in a
 * three-slot window shared by all instances. Whenever the oldest of the last three such
 * completions lies within 60 seconds of the newest, the logic variable build3in1minute is
 * incremented by one.
 */
using UnityEngine;
using ni;
using ni.game.based;
using ni.game.logic.features;
using ni.ee;
using ni.ee.components;
using ni.time;
using ni.ui;
using ni.async;
using ni.utils;
using ni.utils.calc;
using ni.utils.str;

namespace dracula.logic {
    public class WorkCompletedFeature : FeatureBase {
        /// <summary>
        /// Times of the three latest building or upgrade completions, oldest first; float.MinValue
        /// makes the interval huge, so nothing counts until three completions have been recorded.
        /// </summary>
        private static float myTime0 = float.MinValue;
        private static float myTime1 = float.MinValue;
        private static float myTime2 = float.MinValue;
        private static readonly Str strBuild3in1minute = Str.create("build3in1minute");

        public WorkCompletedFeature() : base() { }

        public override void doActions(VersionedEntity entity, VoidDelegate completed = null) {
            if (completed == null) {
                completed = delegate { };
            }
            // The wrapper runs the caller's completion first and then the bookkeeping, and it is
            // handed to base.doActions in place of completed.
            VoidDelegate action = delegate {
                completed();

                GameObjectDescriptorComponent descriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(
                    GameObjectDescriptorComponent.index);
                if (descriptorComponent != null) {
                    bool isBulding;
                    bool isUpgrade;
                    DraculaLevel.isBuildingForRepairOrUpgrade(descriptorComponent.myGameObjectDescriptor.getName().String, out isBulding,
                        out isUpgrade);
                    if (isBulding || isUpgrade) {
                        // Shift the window left and append now: e.g. times 10, 30, 50 and a
                        // completion at 65 give 30, 50, 65 and an interval of 35, so the variable
                        // is incremented; a completion at 70 would count again with 50 to 70.
                        myTime0 = myTime1;
                        myTime1 = myTime2;
                        myTime2 = TimeManager.getRealtimeSinceStartup(true);
                        float timeInterval = myTime2 - myTime0;
                        if (timeInterval <= 60f) {
                            CalcVarBase calcVar = Core.logicManager.getVariable(strBuild3in1minute);
                            calcVar.inc(1);
                        }
                    }
                }
            };
            base.doActions(entity, action);
        }
    }
}
