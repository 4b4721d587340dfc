/*
 * Copies the current value of a named calculation variable into a script variable as a float. The
 * name itself is read from a script variable. The level logic manager is searched before the
 * global one, so a level variable hides a global variable with the same name.
 */
using ni.game.logic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class GetCalcVar : BinaryFunctionExpression
	{
		private string myCalcVar;

		public GetCalcVar()
			: base("getCalcVar")
		{
		}

		public override IManuscriptExpression create()
		{
			return new GetCalcVar();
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
			VarExpression var = script.getVar(myCalcVar);
			Str key = Str.create(var.getValue());
			CalcVarBase variable = Core.logicManager.getVariable(key);
			if (variable == null)
			{
				variable = Core.globalLogicManager.getVariable(key);
			}
			// A missing variable only logs an error; the result variable is left unchanged and the
			// expression still finishes.
			if (variable == null)
			{
				Debug.LogError("Cannot find CalcVar:" + var.getValue());
				return true;
			}
			VarExpression var2 = script.getVar(myResultVarName);
			var2.setValue(TypeConvert.asFloat(variable.getValue()));
			return true;
		}
	}
}
