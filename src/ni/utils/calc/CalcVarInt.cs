/*
 * An int variable for the calc system: the initial value is clamped to the range and the default
 * is kept as given, while values set through the base class pass convert, which clamps and then
 * rounds half away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
 */
using System;
using ni.utils.str;

namespace ni.utils.calc
{
	public class CalcVarInt : CalcVarBase
	{
		private int myValue;
		private int myDefaultValue;

		public CalcVarInt(Str name, int value, int defaultValue, string range) : base(name, range)
		{
			myValue = (int)clamp(value);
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

		// a fractional result is rounded to the nearest whole number (0.1 + 0.2 + 0.7 make 1, not 0)
		protected override IComparable convert(double value)
		{
			return (int)Math.Round(clamp(value), MidpointRounding.AwayFromZero);
		}

		protected override void storeValue(IComparable value)
		{
			myValue = (int)value;
		}
	}
}
