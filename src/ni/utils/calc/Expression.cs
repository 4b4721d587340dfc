/*
 * Base for expressions that write into a result variable given at construction and exposed through
 * getResult.
 */
namespace ni.utils.calc
{
	public abstract class Expression : ICalcVarExpression
	{
		protected CalcVarBase myResult;
		
		public abstract void calculate();
		
		public Expression (CalcVarBase result)
		{
			myResult = result;
		}
		
		public CalcVarBase getResult() {
			return myResult;
		}
	}
}
