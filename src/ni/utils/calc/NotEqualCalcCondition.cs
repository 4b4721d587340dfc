/*
 * True when the variable differs from the condition's value once both are converted to float.
 * Values that convert to the same float count as equal and give false.
 */
using System;
using ni.utils.math;
using ni.game.logic;

namespace ni.utils.calc
{
	public class NotEqualCalcCondition : BinaryCalcCondition
	{
		public NotEqualCalcCondition (LogicManager logicManager, CalcVarBase var, IComparable value) : base(logicManager, var, value, "<>")
		{
			
		}
		
		public NotEqualCalcCondition (LogicManager logicManager) : base (logicManager, "<>")
		{
			
		}
		
		public override  bool check ()
		{
			float val = TypeConvert.asFloat (getValue());
			float myVal = TypeConvert.asFloat (getCalcVar().getValue());
			
			return val.CompareTo(myVal) != 0;
		}
	}
}
