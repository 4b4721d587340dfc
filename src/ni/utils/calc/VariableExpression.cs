/*
 * Wraps an existing variable as a leaf expression: calculate does nothing, and getResult returns
 * the variable itself, which the constructor guards against null.
 */
using ni.utils.debug;

namespace ni.utils.calc {

	public class VariableExpression : ICalcVarExpression
	{
		private CalcVarBase myVariable;

		public VariableExpression(CalcVarBase vary) {
			Guard.NullArgument (vary, "vary");
			
			myVariable = vary;
		}
		
	    public CalcVarBase getResult() {
			return myVariable;
		}
		
		public void calculate() {
			//do nothing
		}
		
	}
}
