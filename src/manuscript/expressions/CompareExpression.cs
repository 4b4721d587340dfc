/*
 * Tests two script variables for equality and stores the boolean outcome in the result variable,
 * completing in a single step.
 */
namespace ni.manuscript.expressions
{
	public class CompareExpression : BinaryFunctionExpression
	{
		public CompareExpression() : base("==")
		{
		}
		
		#region Implementation of IManuscriptExpression

		public override IManuscriptExpression create()
		{
			return new CompareExpression();
		}
		
		public override bool execute(Manuscript script, float deltaTime)
		{
            VarExpression a = script.getVar(myVar1);
			VarExpression b = script.getVar(myVar2);
			VarExpression result = script.getVar(myResultVarName);
			// If either operand's text is exactly "true" or "false" (case-sensitive), both
			// operands are compared as booleans. Otherwise both are compared through
			// getValueAsFloat, so texts such as "2" and "2.0" are not compared as strings.
			if (a.getValue() == "true" || b.getValue() == "true" ||
                a.getValue() == "false" || b.getValue() == "false")
			{
				result.setValue(a.getValueAsBool() == b.getValueAsBool());
				return true;
			}

			result.setValue(a.getValueAsFloat() == b.getValueAsFloat());

			return true;
		}

		#endregion
	}
}
