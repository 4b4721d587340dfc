/*
 * Multiplies two operands into the result: after both are evaluated, the result is zeroed,
 * incremented by the left value, then multiplied by the right.
 */
namespace ni.utils.calc
{
	public class MulExpression : BinaryExpression
	{
		public MulExpression(CalcVarBase result, ICalcVarExpression leftOperand, ICalcVarExpression rightOperand) : base(result, leftOperand, rightOperand)
		{
		}
		
		public override void calculate() {
			base.calculate();
			myResult.setValue((object)0);
			myResult.inc (myLeftOperand.getResult().getValue());
			myResult.mul (myRightOperand.getResult().getValue());
		}
	}
}
