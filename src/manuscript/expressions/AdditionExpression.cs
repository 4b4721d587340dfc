/*
 * Adds two script variables, both read as floats, and stores the sum in the result variable. It
 * finishes in one step, so execute always returns true.
 */
namespace ni.manuscript.expressions
{
	public class AdditionExpression : BinaryFunctionExpression
	{
		public AdditionExpression() : base("+")
		{
		}

		public override IManuscriptExpression create()
		{
			return new AdditionExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
            VarExpression a = script.getVar(myVar1);
			VarExpression b = script.getVar(myVar2);
			VarExpression result = script.getVar(myResultVarName);
			result.setValue(a.getValueAsFloat() + b.getValueAsFloat());
			return true;
		}
	}
}
