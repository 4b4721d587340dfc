/*
 * Joins the text of the first operand variable followed by the second, so "ab" and "cd" give
 * "abcd", and stores it in the result variable in one step.
 */
namespace ni.manuscript.expressions
{
	public class ConcatExpression : BinaryFunctionExpression
	{
		public ConcatExpression() : base("concat")
		{
		}

		public override IManuscriptExpression create()
		{
			return new ConcatExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
            VarExpression a = script.getVar(myVar1);
			VarExpression b = script.getVar(myVar2);
			VarExpression result = script.getVar(myResultVarName);
			result.setValue(a.getValue() + b.getValue());
			return true;
		}
	}
}
