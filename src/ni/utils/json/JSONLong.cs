/*
 * An integer JSON number held as a long, so values beyond a double's 53-bit precision keep every
 * digit. It reports the Number tag, writes with the invariant culture, and its Value setter goes
 * through parseLong.
 */
using System.Globalization;
using System.Text;

namespace ni.utils.json
{
	public class JSONLong : JSONNode
	{
		private long myData;

		public JSONLong(long value)
		{
			myData = value;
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
				return myData.ToString(CultureInfo.InvariantCulture);
			}
			set
			{
				myData = parseLong(value);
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
				return myData;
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
			sb.Append(Value);
		}
	}
}
