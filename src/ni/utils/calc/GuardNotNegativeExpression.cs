/*
 * Clamps the operand's value at zero from below after reading it as a float, e.g. -2.5 gives 0 and
 * 3.5 stays 3.5.
 */
using System;
using ni.utils.math;

namespace ni.utils.calc
{
	public class GuardNotNegativeExpression : UnaryExpression
	{
		public GuardNotNegativeExpression(CalcVarBase result, ICalcVarExpression operand) : base(result, operand)
		{
		}
		
		public override void calculate() {
			base.calculate();
			float val = TypeConvert.asFloat(myOperand.getResult().getValue());
			if(val.CompareTo(0.0f) < 0)
			{
				myResult.setValue(0);
			} else {
				myResult.setValue(val);
			}
		}
	}
}
