/*
 * Represents the JSON null literal: its text value is null, numeric conversions give 0, AsBool
 * gives false, and writing appends the bare token null whatever the indentation.
 */
using System.Text;

namespace ni.utils.json
{
	public class JSONNull : JSONNode
	{
		public override JSONNodeType Tag
		{
			get
			{
				return JSONNodeType.NullValue;
			}
		}

		public override string Value
		{
			get
			{
				return null;
			}
		}

		public override double AsDouble
		{
			get
			{
				return 0;
			}
		}

		public override long AsLong
		{
			get
			{
				return 0;
			}
		}

		public override bool AsBool
		{
			get
			{
				return false;
			}
		}

		internal override void write(StringBuilder sb, string indent, int level)
		{
			sb.Append("null");
		}
	}
}
