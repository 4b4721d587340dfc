/*
 * The "waitForCalcVar" command waits until a calc variable compares true against a value. Each
 * tick it resolves the calc variable's name through the "calcvar" variable and looks it up in
 * Core.logicManager and then in Core.globalLogicManager. It applies the operator from "op" to the
 * float from "value". On a match the command completes. Otherwise time accumulates, and when the
 * timeout expires the command jumps to the "goto" label or completes. execute wraps _execute and
 * resets the timer only when the command completes.
 */
using System;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
    public class WaitForCalcVar : BinaryFunctionExpression
    {
        string myGoto;
        string myTimeout;
        /// <summary>
        /// Seconds; Single.MaxValue when no timeout is given, so the wait is effectively unbounded.
        /// </summary>
        float myTimeoutFloat;

        float myCurrentTimeout = 0.0f;

        string myOp;
        string myCalcVar;
        string myValue;

        public WaitForCalcVar() : base("waitForCalcVar")
        {
        }


        public override IManuscriptExpression create()
        {
            return new WaitForCalcVar();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!string.IsNullOrEmpty(myGoto))
                serializer.add("goto", myGoto);
            if (!string.IsNullOrEmpty(myTimeout))
                serializer.add("timeout", myTimeout);

            serializer.add ("op", myOp);
            serializer.add ("calcvar", myCalcVar);
            serializer.add ("value", myValue);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myOp = serializer.getString ("op", string.Empty);
            myCalcVar = serializer.getString ("calcvar", string.Empty);
            myValue = serializer.getString ("value", string.Empty);

            myGoto = serializer.getString("goto", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = Single.MaxValue;
            }
            else
            {
                // Milliseconds to seconds: "500" gives 0.5.
                myTimeoutFloat = NIMathUtils.ParseToFloat(myTimeout) / 1000;
            }
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            bool res = _execute (script, deltaTime);

            // The timer is cleared only on true. After a goto jump, which returns false, the
            // elapsed time is kept.
            if (res) {
                clear();
            }

            return res;
        }

        public bool _execute (Manuscript script, float deltaTime)
        {

            VarExpression scalcvar = script.getVar(myCalcVar);
            // Resolved every tick, so the variable may change which calc variable is watched.
            Str calcVarName = Str.create(scalcvar.getValue());

            CalcVarBase calcVar = Core.logicManager.getVariable(calcVarName);
            if (calcVar == null)
            {
                calcVar = Core.globalLogicManager.getVariable(calcVarName);
            }

            // A calc variable missing from both managers ends the wait at once rather than
            // blocking the script.
            if (calcVar == null)
            {
                Debug.LogError ("Cannot find CalcVar:" + scalcvar.getValue());
                return true;
            }

            VarExpression op = script.getVar (myValue);

            VarExpression var = script.getVar(myOp);
            // Recognised operators are ==, !=, >=, <=, > and <. For example, op "<", value "3" and
            // a calc value of 2 completes the command. Any other operator never matches, so only
            // the timeout can end the wait.
            switch (var.getValue())
            {
                case "==":
                    {
                        if (calcVar.getValue().asFloat() == op.getValueAsFloat())
                            return true;
                    }
                    break;
                case "!=":
                    {
                        if (calcVar.getValue().asFloat() != op.getValueAsFloat())
                            return true;
                    }
                    break;
                case ">=":
                    {
                        if (calcVar.getValue().asFloat() >= op.getValueAsFloat())
                            return true;
                    }
                    break;
                case "<=":
                    {
                        if (calcVar.getValue().asFloat() <= op.getValueAsFloat())
                            return true;
                    }
                    break;
                case ">":
                    {
                        if (calcVar.getValue().asFloat() > op.getValueAsFloat())
                            return true;
                    }
                    break;
                case "<":
                    {
                        if (calcVar.getValue().asFloat() < op.getValueAsFloat())
                            return true;
                    }
                    break;
            }

            // Time counts only on ticks where the condition fails, and it is checked after the
            // comparison, so a match on the expiring tick wins.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!String.IsNullOrEmpty(myGoto))
                {
                    var gotoVar = script.getVar(myGoto);
                    // Returns gotoLabel's result, which is false for an ordinary label, so the
                    // index stays on the target.
                    return script.gotoLabel(gotoVar.getValue());
                }
                return true;
            }
            return false;
        }

        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0.0f;
        }
    }

}
