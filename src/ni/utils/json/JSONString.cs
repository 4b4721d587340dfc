/*
 * Holds a JSON string; null from the constructor or the Value setter becomes the empty string, so
 * Value is never null, and writing quotes it through writeString.
 */
using System.Text;

namespace ni.utils.json
{
	public class JSONString : JSONNode
	{
		private string myData;

		public JSONString(string value)
		{
			myData = value ?? string.Empty;
		}

		public override JSONNodeType Tag
		{
			get
			{
				return JSONNodeType.String;
			}
		}

		public override string Value
		{
			get
			{
				return myData;
			}
			set
			{
				myData = value ?? string.Empty;
			}
		}

		internal override void write(StringBuilder sb, string indent, int level)
		{
			writeString(sb, myData);
		}
	}
}
