/*
 * Waits, across repeated execute calls, until an entity's mesh animator object is no longer alive,
 * then finishes. Each call that finds it still alive adds deltaTime to a running total. Once the
 * stored limit is reached, the script either jumps to the label named by the goto variable or,
 * with no goto set, logs an error and moves on. clear resets the total and runs before every
 * timeout exit.
 */
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils.math;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{
    public class CheckObjectDeleted : BinaryFunctionExpression
    {
        public CheckObjectDeleted() : base("checkObjectDeleted")
        {

        }

        string myGoto;
        string myTimeout;
        float myTimeoutFloat;
        /// <summary>
        /// Seconds accumulated over calls that found the object still alive; clear resets it.
        /// </summary>
        float myCurrentTimeout;

        public override IManuscriptExpression create()
        {
            return new CheckObjectDeleted();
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

            // Timeout text is in milliseconds. An empty value gives 0, so the first miss already
            // times out. "-1" gives float.MaxValue, which summed frame times do not reach in
            // practice. "1500" gives 1.5 seconds.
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
                MeshAnimatorComponent meshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                // An entity without a mesh animator component counts as already deleted.
                if (meshAnimator == null)
                {
                    return true;
                }

                if (!meshAnimator.meshAnimator.getBaseObject().isAlive())
                {
                    return true;
                }
            }

            // A value that is not an Entity never counts as deleted, so it can only end through
            // the timeout below.
            myCurrentTimeout += deltaTime;

            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression varGoto = script.getVar(myGoto);
                    clear();
                    return script.gotoLabel(varGoto.getValue());
                }
                else
                {
                    Debug.LogError("FindByNameComponentExpression: cannot find object by objName - " + objectVar.getValue());
                    clear();
                    return true;
                }
            }

            // False means the step is still waiting; the timeout only advances when execute is
            // called again.
            return false;
        }

        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
}
