/*
 * Polls an entity's mesh animator until its current sequence name matches the stored sequence, and
 * finishes on the first match. Each call without a match adds deltaTime to a timeout counter. When
 * the configured limit is reached, the script jumps to the label held by the goto variable, or
 * logs an error and continues if none is set.
 */
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{
    public class CheckSequence : BinaryFunctionExpression
    {
        public CheckSequence() : base("checkSequence")
        {

        }

        string myGoto;
        string myTimeout;
        float myTimeoutFloat;
        float myCurrentTimeout;

        /// <summary>
        /// Sequence name compared with getCurrentSequenceName; it is left out of the JSON when
        /// empty.
        /// </summary>
        Str mySequence;

        public override IManuscriptExpression create()
        {
            return new CheckSequence();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!Str.isNullOrEmpty(mySequence))
            {
                serializer.add("sequence", mySequence);
            }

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
            mySequence = serializer.getStr("sequence");

            // Same millisecond rule as the other waits: empty gives 0, "-1" gives float.MaxValue,
            // and "2000" gives 2 seconds. With a limit of 0, a single mismatch already reaches the
            // timeout branch.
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
                // A value that is not an Entity, or an entity without a mesh animator, is handled
                // as a mismatch and can only end through the timeout.
                MeshAnimatorComponent meshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                if (meshAnimator != null)
                {
                    // The step only requires the sequence to be current; it does not wait for the
                    // sequence to finish.
                    if (meshAnimator.meshAnimator.getCurrentSequenceName() == mySequence)
                    {
                        return true;
                    }
                }

            }

            myCurrentTimeout += deltaTime;

            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    // The goto variable holds the label name, so the jump target is read from the
                    // script at this moment.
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

            return false;
        }

        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }

}
