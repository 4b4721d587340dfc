/*
 * True when the variable is at least the condition's value, with both compared as floats. With
 * value 5, variables of 5 and 7 pass, and 4 fails because 5.CompareTo(4) is positive.
 */
using System;
using ni.game.logic;
using ni.utils.math;

namespace ni.utils.calc
{
	public class MoreOrEqualCalcCondition : BinaryCalcCondition
	{
		public MoreOrEqualCalcCondition (LogicManager logicManager, CalcVarBase var, IComparable value) : base(logicManager, var, value, ">=")
		{
			
		}
		
		public MoreOrEqualCalcCondition (LogicManager logicManager) : base (logicManager, ">=")
		{
			
		}
		
		public override  bool check ()
		{
			float val = TypeConvert.asFloat (getValue());
			float myVal = TypeConvert.asFloat (getCalcVar().getValue());
			
			return val.CompareTo(myVal) <= 0;
		}
	}
}
