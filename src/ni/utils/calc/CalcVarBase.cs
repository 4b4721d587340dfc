using System;
using ni.utils.str;

namespace ni.utils.calc
{
	public abstract class CalcVarBase
	{
		public Str getName() { return null; }
		public IComparable getValue() { return null; }
		public IComparable getDefaultValue() { return null; }
		public void setValue(IComparable v) { }
		public void _setValue(IComparable v) { }
		public void inc(IComparable v) { }
		public void dec(IComparable v) { }
		public void promoteChange() { }
		public void addRule(CalcRule r) { }
		public void removeRule(CalcRule r) { }
		public static CalcVarBase createFromStringValue(Str name, string value) { return null; }
	}
}
