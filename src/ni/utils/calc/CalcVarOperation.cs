/*
 * Represents a pending change to one variable, driven by an expression's value. commit evaluates
 * the expression and applies it. Increment adds the value and can undo this by subtracting the
 * re-evaluated value. Set overwrites the variable and has no undo. getOp names the kind of
 * operation.
 */
using System;
using ni.utils.math;
using ni.utils.str;

namespace ni.utils.calc
{

	public abstract class CalcVarOperation
	{
		protected CalcVarBase    myVariable;
		protected ICalcVarExpression myValue;
		
		public abstract String getOp();
		public abstract void commit();
		
		public CalcVarOperation(CalcVarBase variable, ICalcVarExpression value)
		{
			myVariable  = variable;
			myValue     = value;
		}
		
		public Str getVarName()
		{
			return myVariable.getName();
		}
		
		/// <summary>
		/// Evaluates the expression afresh and returns its result as a float, without touching the
		/// variable.
		/// </summary>
		public float getVarValue()
		{	
			myValue.calculate();
			return TypeConvert.asFloat(myValue.getResult().getValue());
		}
		
		/// <summary>
		/// Does nothing by default, so rolling back a Set leaves the value it wrote.
		/// </summary>
		public virtual void rollback(){}
		
		public class Increment : CalcVarOperation
		{
			public Increment(CalcVarBase variable, ICalcVarExpression value) : base(variable, value)
			{
				
			}
	
			public override void commit()
			{
				myValue.calculate();
				myVariable.inc(myValue.getResult().getValue());
			}
			
			/// <summary>
			/// Re-evaluates the expression instead of storing the committed amount, so the undo
			/// matches only if the expression's inputs are unchanged since commit.
			/// </summary>
			public override void rollback()
			{
				myValue.calculate();
				myVariable.dec(myValue.getResult().getValue());
			}
			
			public override String getOp()
			{
				return "inc";
			}
		}
		
		public class Set : CalcVarOperation
		{
			public Set(CalcVarBase variable, ICalcVarExpression value) : base(variable, value)
			{
				
			}
			
			public override void commit()
			{
				myValue.calculate();
				myVariable.setValue (myValue.getResult().getValue());
			}
			
			
			public override String getOp()
			{
				return "set";
			}
		}
	}
}
