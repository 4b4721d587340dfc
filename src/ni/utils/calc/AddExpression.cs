/*
 * Sums two operand expressions into the result variable: both operands are evaluated first, then
 * the result is zeroed and incremented by each value.
 */
namespace ni.utils.calc
{
	public class AddExpression : BinaryExpression
	{
		public AddExpression(CalcVarBase result, ICalcVarExpression leftOperand, ICalcVarExpression rightOperand) : base(result, leftOperand, rightOperand)
		{
		}
		
		public override void calculate() {
			base.calculate();
			myResult.setValue((object)0);
			myResult.inc (myLeftOperand.getResult().getValue());
			myResult.inc (myRightOperand.getResult().getValue());
		}
	}
}
