/*
 * Base for two-operand expressions. It holds both operands, and its calculate evaluates left then
 * right, so subclasses call it before reading either operand's result.
 */
namespace ni.utils.calc
{
	public abstract class BinaryExpression : Expression
	{
		protected ICalcVarExpression myLeftOperand;
		protected ICalcVarExpression myRightOperand;
		
		public BinaryExpression(CalcVarBase result, ICalcVarExpression leftOperand, ICalcVarExpression rightOperand) : base(result)
		{
			myLeftOperand = leftOperand;
			myRightOperand = rightOperand;
		}
		
		public override void calculate() {
			myLeftOperand.calculate();
			myRightOperand.calculate();
		}
		
	}
}
