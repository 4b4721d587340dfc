/*
 * Subtracts the right operand from the left into the result: after both are evaluated, the result
 * is zeroed, incremented by left and decremented by right.
 */
namespace ni.utils.calc
{
	public class MinusExpression : BinaryExpression
	{
		public MinusExpression(CalcVarBase result, ICalcVarExpression leftOperand, ICalcVarExpression rightOperand) : base(result, leftOperand, rightOperand)
		{
		}
		
		public override void calculate() {
			base.calculate();
			myResult.setValue((object)0);
			myResult.inc (myLeftOperand.getResult().getValue());
			myResult.dec(myRightOperand.getResult().getValue());
		}
	}
}
