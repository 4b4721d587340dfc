/*
 * Waits until a passable path exists to an entity that offers a queue-for-work action, checking
 * once per execute call. The entity's game object descriptor supplies the queue-for-work feature
 * and action, and WorkerBaseFeature searches for a path using that action's actor. The step
 * finishes as soon as the path is passable. Calls that find no such path add deltaTime to a
 * running timeout, whose end either jumps to a goto label or logs an error and lets the script
 * continue.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.math;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{

    public class CheckPathToEntity : BinaryFunctionExpression
    {
        public CheckPathToEntity() : base("checkPathToEntity")
        {

        }

        string myGoto;
        string myTimeout;
        float myTimeoutFloat;
        /// <summary>
        /// Seconds accumulated over failed checks; clear sets it back to 0.
        /// </summary>
        float myCurrentTimeout;

        public override IManuscriptExpression create()
        {
            return new CheckPathToEntity();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            if (!string.IsNullOrEmpty(myGoto))
            {
                serializer.add("goto", myGoto);
            }

            if (!string.IsNullOrEmpty(myTimeout))
            {
                serializer.add("timeout", myTimeout);
            }
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString("goto", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);

            // Timeout is in milliseconds. An empty value means 0, so the first failed check
            // already times out. "-1" means float.MaxValue, and "500" becomes 0.5 seconds.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = 0;
            }
            else if (myTimeout == "-1")
            {
                myTimeoutFloat = float.MaxValue;
            }
            else
            {
                myTimeoutFloat = myTimeout.ParseToFloat() / 1000;
            }

            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression objectVar = script.getVar(myVar1);

            Entity entity = objectVar.getValueAsObject() as Entity;

            if (entity != null)
            {
                GameObjectDescriptorComponent godc = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);

                // An entity whose descriptor lacks the queue-for-work feature or action never
                // succeeds here and waits for the timeout.
                FeatureBase feature = godc.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);

                if (feature != null)
                {
                    QueueForWorkAction action = feature.getActionByType(SystemStrings.str_queueForWork) as QueueForWorkAction;

                    if (action != null)
                    {
                        WorkerBaseFeature worker;
                        var path = WorkerBaseFeature.findPathTo(entity, out worker, action.myActor);

                        // A null path and a path that is not passable both count as a failed
                        // check.
                        if (path != null && WorkerBaseFeature.isPathPassable(path))
                        {
                            return true;
                        }
                    }
                }



            }

            myCurrentTimeout += deltaTime;

            if (myCurrentTimeout >= myTimeoutFloat)
            {
                // clear runs before gotoLabel, so the accumulated time starts from 0 if this step
                // is reached again.
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression varGoto = script.getVar(myGoto);
                    clear();
                    return script.gotoLabel(varGoto.getValue());
                }
                else
                {
                    Debug.LogError("CheckPathToEntity: cannot find path to object - " + objectVar.getValue());
                    clear();
                    return true;
                }
            }

            return false;
        }

        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }

}
