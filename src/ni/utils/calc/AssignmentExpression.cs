/*
 * Copies an operand's evaluated value into the result variable; the base class evaluates the
 * operand before it is read.
 */
namespace ni.utils.calc
{
	public class AssignmentExpression : UnaryExpression
	{
		public AssignmentExpression(CalcVarBase result, ICalcVarExpression operand) : base(result, operand)
		{
		}
		
		public override void calculate() {
			base.calculate();
			myResult.setValue(myOperand.getResult().getValue());
		}
	}
}
