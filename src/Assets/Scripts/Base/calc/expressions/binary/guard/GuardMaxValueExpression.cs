/*
 * Caps the left operand's value at the right operand's value, storing the smaller of the two
 * floats in the result variable.
 */
using System;
using ni.utils.math;

namespace ni.utils.calc
{
	public class GuardMaxValueExpression : BinaryExpression
	{
		public GuardMaxValueExpression(CalcVarBase result, ICalcVarExpression operand, ICalcVarExpression value) : base(result, operand, value)
		{
		}
		
		public override void calculate() {
			base.calculate();
			float opVal = TypeConvert.asFloat(myLeftOperand.getResult().getValue());
			float val = TypeConvert.asFloat(myRightOperand.getResult().getValue());
			// For example, operand 12 with limit 10 stores 10, while operand 7 stores 7.
			if(opVal.CompareTo(val) > 0)
			{
				myResult.setValue(val);
			} else {
				myResult.setValue(opVal);
			}
		}
	}
}
