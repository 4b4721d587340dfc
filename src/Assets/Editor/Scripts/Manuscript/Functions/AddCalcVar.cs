/*
 * Adds a script variable's numeric value to a calc variable and writes the sum both back into that
 * calc variable and into the script's result variable. The calc variable's name is itself read
 * from a script variable at run time. The level's logic manager is searched before the global one,
 * and execute finishes in a single call.
 */
using ni.ee.components;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{

    public class AddCalcVar : BinaryFunctionExpression
    {
        public AddCalcVar() : base("addCalcVar")
        {

        }

        /// <summary>
        /// Names the script variable whose value is the calc variable's name, so the target is
        /// chosen at run time.
        /// </summary>
        string myCalcVar;

        public override IManuscriptExpression create()
        {
            return new AddCalcVar();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("calcvar", myCalcVar);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myCalcVar = serializer.getString("calcvar", string.Empty);
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression calcVarNameVar = script.getVar(myCalcVar);
            Str calcVarName = Str.create(calcVarNameVar.getValue());
            CalcVarBase calcVar = Core.logicManager.getVariable(calcVarName);

            // A variable in the level's logic manager shadows a global one with the same name.
            if (calcVar == null)
            {
                calcVar = Core.globalLogicManager.getVariable(calcVarName);
            }

            // If the variable is in neither manager, nothing is written, but returning true still
            // lets the script move on.
            if (calcVar == null)
            {
                Debug.LogError("Cannot find CalcVar:" + calcVarNameVar.getValue());
                return true;
            }

            VarExpression addVar = script.getVar(myVar1);
            // Example: a calc value of 3 and an add variable of 2 give 5, which is stored in both
            // places below.
            float val = calcVar.getValue().asFloat() + addVar.getValueAsFloat();
            VarExpression resultVar = script.getVar(myResultVarName);
            resultVar.setValue(val);

            calcVar.setValue(val);

            return true;
        }
    }

}
