/*
 * A JSON true or false that reads as 1 or 0 when used as a number. Setting Value parses the text
 * through parseBool, so "True", "1" and "2.5" give true and unreadable text gives false.
 */
using System.Text;

namespace ni.utils.json
{
	public class JSONBool : JSONNode
	{
		private bool myData;

		public JSONBool(bool value)
		{
			myData = value;
		}

		public override JSONNodeType Tag
		{
			get
			{
				return JSONNodeType.Boolean;
			}
		}

		public override string Value
		{
			get
			{
				return myData ? "true" : "false";
			}
			set
			{
				myData = parseBool(value);
			}
		}

		public override double AsDouble
		{
			get
			{
				return myData ? 1 : 0;
			}
		}

		public override long AsLong
		{
			get
			{
				return myData ? 1 : 0;
			}
		}

		public override bool AsBool
		{
			get
			{
				return myData;
			}
		}

		internal override void write(StringBuilder sb, string indent, int level)
		{
			sb.Append(Value);
		}
	}
}
