/*
 * Writes a float from a script variable into a named calculation variable. The variable is looked
 * up in the level logic manager first and the global one second. Before writing, its previous
 * value is stored in the result script variable, so the script can still read the old value.
 */
using ni.game.logic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class SetCalcVar : BinaryFunctionExpression
	{
		private string myCalcVar;

		public SetCalcVar()
			: base("setCalcVar")
		{
		}

		public override IManuscriptExpression create()
		{
			return new SetCalcVar();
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
			if (variable == null)
			{
				// A missing variable only logs an error, and the step finishes without writing
				// anything.
				Debug.LogError("Cannot find CalcVar:" + var.getValue());
				return true;
			}
			VarExpression var2 = script.getVar(myResultVarName);
			var2.setValue(TypeConvert.asFloat(variable.getValue()));
			VarExpression var3 = script.getVar(myVar1);
			// When getVar returns null for the value name, only the old value is reported and the
			// calculation variable keeps it.
			if (var3 != null)
			{
				variable.setValue(var3.getValueAsFloat());
			}
			return true;
		}
	}
}
