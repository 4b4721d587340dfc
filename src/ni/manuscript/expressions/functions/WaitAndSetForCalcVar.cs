/*
 * Waits until a named calculation variable satisfies a comparison, then writes a new value into
 * it. The variable name, operator, comparison value and new value are all names of script
 * variables, resolved on every call. The calculation variable is looked up in the level logic
 * manager before the global one. While the comparison fails, the frame delta accumulates toward an
 * optional timeout, after which the script jumps to the label in the goto variable or simply
 * finishes. execute wraps _execute and clears the accumulated time whenever the step reports true.
 */
using ni.game.logic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class WaitAndSetForCalcVar : BinaryFunctionExpression
	{
		private string myGoto;

		private string myTimeout;

		private float myTimeoutFloat;

		private float myCurrentTimeout;

		/// <summary>
		/// Name of the script variable that holds the operator string, such as "&gt;=".
		/// </summary>
		private string myOp;

		private string myCalcVar;

		private string myValue;

		private string myNewValue;

		public WaitAndSetForCalcVar()
			: base("waitAndSetForCalcVar")
		{
		}

		public override IManuscriptExpression create()
		{
			return new WaitAndSetForCalcVar();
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
			serializer.add("op", myOp);
			serializer.add("calcvar", myCalcVar);
			serializer.add("value", myValue);
			serializer.add("newValue", myNewValue);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myOp = serializer.getString("op", string.Empty);
			myCalcVar = serializer.getString("calcvar", string.Empty);
			myValue = serializer.getString("value", string.Empty);
			myNewValue = serializer.getString("newValue", string.Empty);
			myGoto = serializer.getString("goto", string.Empty);
			myTimeout = serializer.getString("timeout", string.Empty);
			if (string.IsNullOrEmpty(myTimeout))
			{
				// With no timeout, the limit is float.MaxValue, so the wait does not expire in
				// practice.
				myTimeoutFloat = float.MaxValue;
			}
			else
			{
				// "3000" milliseconds gives 3 seconds.
				myTimeoutFloat = NIMathUtils.ParseToFloat(myTimeout) / 1000f;
			}
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			bool flag = _execute(script, deltaTime);
			if (flag)
			{
				clear();
			}
			return flag;
		}

		private bool setIfOperationSuccess(Manuscript script, CalcVarBase calcVar)
		{
			VarExpression var = script.getVar(myValue);
			VarExpression var2 = script.getVar(myOp);
			// Both sides are compared as floats: a calculation value of 5, op ">=" and value 3
			// pass. An operator outside the six cases gives false, so the step keeps waiting until
			// the timeout.
			switch (var2.getValue())
			{
			case "==":
				if (TypeConvert.asFloat(calcVar.getValue()) == var.getValueAsFloat())
				{
					return true;
				}
				break;
			case "!=":
				if (TypeConvert.asFloat(calcVar.getValue()) != var.getValueAsFloat())
				{
					return true;
				}
				break;
			case ">=":
				if (TypeConvert.asFloat(calcVar.getValue()) >= var.getValueAsFloat())
				{
					return true;
				}
				break;
			case "<=":
				if (TypeConvert.asFloat(calcVar.getValue()) <= var.getValueAsFloat())
				{
					return true;
				}
				break;
			case ">":
				if (TypeConvert.asFloat(calcVar.getValue()) > var.getValueAsFloat())
				{
					return true;
				}
				break;
			case "<":
				if (TypeConvert.asFloat(calcVar.getValue()) < var.getValueAsFloat())
				{
					return true;
				}
				break;
			}
			return false;
		}

		public bool _execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myCalcVar);
			Str key = Str.create(var.getValue());
			CalcVarBase variable = Core.logicManager.getVariable(key);
			if (variable == null)
			{
				variable = Core.globalLogicManager.getVariable(key);
			}
			if (variable == null)
			{
				// A missing variable logs an error and ends the step without waiting.
				Debug.LogError("Cannot find CalcVar:" + var.getValue());
				return true;
			}
			if (setIfOperationSuccess(script, variable))
			{
				VarExpression var2 = script.getVar(myNewValue);
				variable.setValue(var2.getValueAsFloat());
				return true;
			}
			// Time accumulates only on calls where the comparison fails.
			myCurrentTimeout += deltaTime;
			if (myCurrentTimeout >= myTimeoutFloat)
			{
				if (!string.IsNullOrEmpty(myGoto))
				{
					VarExpression var3 = script.getVar(myGoto);
					// The jump's result becomes the step's result, and the accumulated time is
					// cleared only when that result is true.
					return script.gotoLabel(var3.getValue());
				}
				return true;
			}
			return false;
		}

		public override void clear()
		{
			base.clear();
			myCurrentTimeout = 0f;
		}
	}
}
