/*
 * A float variable for the calc system: the initial value is clamped to the range and the default
 * is kept as given, while values set through the base class are clamped in double by convert
 * before narrowing to float.
 */
using System;
using ni.utils.str;

namespace ni.utils.calc
{
	public class CalcVarFloat : CalcVarBase
	{
		private float myValue;
		private float myDefaultValue;

		public CalcVarFloat(Str name, float value, float defaultValue, string range) : base(name, range)
		{
			myValue = (float)clamp(value);
			myDefaultValue = defaultValue;
		}

		public override IComparable getValue()
		{
			return myValue;
		}

		public override IComparable getDefaultValue()
		{
			return myDefaultValue;
		}

		protected override IComparable convert(double value)
		{
			return (float)clamp(value);
		}

		protected override void storeValue(IComparable value)
		{
			myValue = (float)value;
		}
	}
}
