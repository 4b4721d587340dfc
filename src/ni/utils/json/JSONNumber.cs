/*
 * Holds a JSON number as a double and exposes it as round-trip invariant text, as a double, as a
 * long parsed from that text, and as a boolean that is true for any nonzero value.
 */
using System.Globalization;
using System.Text;

namespace ni.utils.json
{
	public class JSONNumber : JSONNode
	{
		private double myData;

		public JSONNumber(double value)
		{
			myData = value;
		}

		public JSONNumber(float value)
		{
			if (float.IsNaN(value) || float.IsInfinity(value))
			{
				myData = value;
			}
			else
			{
				// Going through the shortest round-trip float text keeps the decimal the float was
				// written as, so 0.1f becomes 0.1 rather than 0.100000001490116.
				myData = double.Parse(value.ToString("R", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
		}

		public override JSONNodeType Tag
		{
			get
			{
				return JSONNodeType.Number;
			}
		}

		public override string Value
		{
			get
			{
				return myData.ToString("R", CultureInfo.InvariantCulture);
			}
			set
			{
				myData = parseDouble(value);
			}
		}

		public override double AsDouble
		{
			get
			{
				return myData;
			}
		}

		public override long AsLong
		{
			get
			{
				return parseLong(Value);
			}
		}

		public override bool AsBool
		{
			get
			{
				return myData != 0;
			}
		}

		internal override void write(StringBuilder sb, string indent, int level)
		{
			// NaN and infinities have no JSON number form, so they are written as quoted strings.
			if (double.IsNaN(myData) || double.IsInfinity(myData))
			{
				writeString(sb, Value);
			}
			else
			{
				sb.Append(Value);
			}
		}
	}
}
