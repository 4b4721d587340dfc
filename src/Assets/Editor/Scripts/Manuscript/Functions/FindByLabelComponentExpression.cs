/*
 * Looks up an entity by the label held in a script variable, retrying on each execute call until
 * one is found or the timeout expires. A found entity is stored as an object in the result
 * variable, and the step ends. Otherwise deltaTime is added to a counter. Once the limit is
 * reached, the script jumps to the goto label or logs an error and moves on.
 */
using ni.ee.components;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{
    public class FindByLabelComponentExpression : BinaryFunctionExpression
    {
        public FindByLabelComponentExpression() : base("findByLabel")
        {

        }

        string myGoto;
        string myTimeout;
        float myTimeoutFloat;
        /// <summary>
        /// Seconds spent searching so far; clear sets it to 0 on success and on timeout.
        /// </summary>
        float myCurrentTimeout;

        public override IManuscriptExpression create()
        {
            return new FindByLabelComponentExpression();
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

            // Converts milliseconds to seconds. An empty value gives 0, so one failed search times
            // out at once. "-1" waits with no practical limit, and "3000" gives 3 seconds.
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
            VarExpression labelVar = script.getVar(myVar1);

            // This is logged on every attempt, so a long wait produces one log line per call.
            Debug.Log("Search by label: " + labelVar.getValue());

            var entity = LabelComponent.findEntity(Str.create(labelVar.getValue()));

            if (entity != null)
            {
                Debug.Log("FOUND by label: " + labelVar.getValue());
                VarExpression resultVar = script.getVar(myResultVarName);
                resultVar.setObjectValue(entity);

                // Resetting on success keeps a later run of this same step from starting with
                // leftover time.
                clear();
                return true;
            }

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
                    Debug.LogError("FindByLabelComponentExpression: cannot find object by label - " + labelVar.getValue());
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
