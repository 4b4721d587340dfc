/*
 * Pairs a name with a value, both fixed at construction and exposed only through getters.
 * VariablesList stores these pairs and looks them up by name.
 */
using ni.utils.str;
using System;

namespace ni.utils.calc {
	public class Variable
	{
		private Str         myName;
		private IComparable myValue;	
	
		
		public Variable(Str name, IComparable value)
		{
			myName  = name;
			myValue = value;
		}
		
		public Str getName()
		{
			return myName;
		}
		
		public IComparable getValue()
		{
			return myValue;
		}
	}
}
