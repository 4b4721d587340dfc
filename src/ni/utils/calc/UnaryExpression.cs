/*
 * Base for one-operand expressions. Its calculate evaluates the operand, and subclasses call it
 * before reading the operand's result.
 */
namespace ni.utils.calc
{
	public abstract class UnaryExpression : Expression
	{
		protected ICalcVarExpression myOperand;
		
		public UnaryExpression(CalcVarBase result, ICalcVarExpression operand) : base(result)
		{
			myOperand = operand;
		}
		
		public override void calculate() {
			myOperand.calculate();
		}
	}
}
