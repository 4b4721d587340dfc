/*
 * Runs a nested list of actions on an entity stored in the blackboard of the processed entity,
 * under the name given by "var". This happens only when actionTarget is "byVar" and the entry is a
 * VersionedEntity; in every other case the action completes at once. With "clear" set, the entry
 * is removed before the nested actions start.
 */
using ni.utils.str;
using ni.ee;
using ni.algo.collection;
using ni.ee.components;
using ni.game.logic.features;
using ni.@async;
using System.Collections.Generic;
using ni.serialization;
using ni.game.logic.actions;
using UnityEngine;

namespace ni.game.logic.actions
{
    public class CheckBlackboardAction : ActionBase
    {
        private Str myVar;
        private bool myIsClear;
        private Str myActionTarget;

        /// <summary>
        /// Nested actions built by ActionFabric in JSON order; they run against the entity taken
        /// from the blackboard.
        /// </summary>
        private AutoArray<ActionBase> myActions = new AutoArray<ActionBase>(8);

        public CheckBlackboardAction()
        {
        }

        public override ActionBase createInstance()
        {
            return new CheckBlackboardAction();
        }

        /// <summary>
        /// Compared with myActionTarget by ==; any other target value goes straight to complete.
        /// </summary>
        static Str str_byVar = Str.create("byVar");

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myVar = json.getStr("var");
            myIsClear = json.getBool("clear");
            myActionTarget = json.getStr("actionTarget");
            JsonSerializer.Array actionArray = json.getArray("actions");
            if (actionArray != null)
            {
                for (int i = 0; i < actionArray.size(); ++i)
                {
                    JsonSerializer actionObject = actionArray.getItem(i);
                    myActions.add(ActionFabric.loadFromJson(actionObject));
                }
            }
        }

        public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            if (myActionTarget == str_byVar)
            {
                BlackboardComponent bc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                if (bc != null)
                {
                    object varObject = bc.myBlackboard[myVar];
                    VersionedEntity varEntity = varObject as VersionedEntity;
                    if (varEntity != null)
                    {
                        if (myIsClear)
                        {
                            // The entry is removed before the nested actions run, so they see the
                            // blackboard without it.
                            bc.myBlackboard.Remove(myVar);
                        }
                        // complete is handed on, so this action finishes only when the nested
                        // actions do. The early return keeps complete from being called a second
                        // time below.
                        ActionBase.processAllActions(feature, myActions, varEntity, complete);
                        return;
                    }
                }
            }
            complete();
        }
    }
} // namespace ni.game.logic.actions
