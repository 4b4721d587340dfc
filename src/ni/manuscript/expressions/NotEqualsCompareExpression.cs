/*
 * The "!=" command writes "true" or "false" into the result variable. If either operand's value is
 * literally "true" or "false", the operands are compared as booleans; otherwise both are parsed as
 * floats. For example, "1" against "1.0" gives "false", while "true" against "1" gives "true",
 * because "1" reads as false.
 */
using ni.manuscript.expressions;
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class NotEqualsCompareExpression : BinaryFunctionExpression
	{
		public NotEqualsCompareExpression() : base("!=")
		{
		}

		public override IManuscriptExpression create()
		{
			return new NotEqualsCompareExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
            var var1 = script.getVar(myVar1);
            var var2 = script.getVar(myVar2);
            var resultVariable = script.getVar(myResultVarName);
            if (var1.getValue() == "true" || var2.getValue() == "true" ||
                var1.getValue() == "false" || var2.getValue() == "false")
            {
                // When the result variable is undeclared, getVar returns a temporary and the
                // result is lost.
                resultVariable.setValue(!(var1.getValueAsBool() == var2.getValueAsBool()));
            }
            else
            {
                resultVariable.setValue(!(var1.getValueAsFloat() == var2.getValueAsFloat()));
            }
            return true;
		}
	}
}
