/*
 * Base of the JSON tree that JSON.Parse builds. Its read members are forgiving: missing items and
 * keys read as null, Value as an empty string, Count as 0, and the As conversions parse Value,
 * falling back to 0 or false. Only the setters and Add throw InvalidOperationException on a node
 * that cannot hold them. Enumerating a node walks Children, and subclasses implement write with
 * help from writeNewLine and writeString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ni.utils.json
{
	public abstract class JSONNode : IEnumerable<JSONNode>
	{
		/// <summary>
		/// Shared empty arrays, so nodes without children or keys allocate nothing for Keys and
		/// Children.
		/// </summary>
		private static readonly JSONNode[] myNoChildren = new JSONNode[0];
		private static readonly string[] myNoKeys = new string[0];

		public abstract JSONNodeType Tag { get; }

		public virtual string Value
		{
			get
			{
				return string.Empty;
			}
			set
			{
				throw new InvalidOperationException("Cannot set the value of a JSON " + Tag + " node");
			}
		}

		public virtual int Count
		{
			get
			{
				return 0;
			}
		}

		public virtual JSONNode this[int index]
		{
			get
			{
				return null;
			}
			set
			{
				throw new InvalidOperationException("JSON " + Tag + " node has no items");
			}
		}

		public virtual JSONNode this[string key]
		{
			get
			{
				return null;
			}
			set
			{
				throw new InvalidOperationException("JSON " + Tag + " node has no keys");
			}
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				return myNoKeys;
			}
		}

		public virtual IEnumerable<JSONNode> Children
		{
			get
			{
				return myNoChildren;
			}
		}

		public virtual double AsDouble
		{
			get
			{
				return parseDouble(Value);
			}
		}

		/// <summary>
		/// AsFloat and AsInt are not virtual: they narrow AsDouble and AsLong, so subclasses
		/// override only those two.
		/// </summary>
		public float AsFloat
		{
			get
			{
				return (float)AsDouble;
			}
		}

		public virtual long AsLong
		{
			get
			{
				return parseLong(Value);
			}
		}

		public int AsInt
		{
			// The cast keeps the low 32 bits in the default unchecked context, so 4294967297 reads
			// as 1.
			get
			{
				return (int)AsLong;
			}
		}

		public virtual bool AsBool
		{
			get
			{
				return parseBool(Value);
			}
		}

		public virtual void Add(string key, JSONNode node)
		{
			throw new InvalidOperationException("Cannot add a keyed item to a JSON " + Tag + " node");
		}

		public virtual void Add(JSONNode node)
		{
			throw new InvalidOperationException("Cannot add an item to a JSON " + Tag + " node");
		}

		public virtual JSONNode Remove(string key)
		{
			return null;
		}

		public virtual JSONNode Remove(int index)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode node)
		{
			return null;
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return Children.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// A null indent makes write leave out every newline; ToString(indent) turns null into
			// an empty string, so it still breaks lines, only without indentation.
			write(sb, null, 0);
			return sb.ToString();
		}

		public string ToString(string indent)
		{
			StringBuilder sb = new StringBuilder();
			write(sb, indent ?? string.Empty, 0);
			return sb.ToString();
		}

		internal abstract void write(StringBuilder sb, string indent, int level);

		internal static void writeNewLine(StringBuilder sb, string indent, int level)
		{
			sb.Append('\n');
			for (int i = 0; i < level; i++)
			{
				sb.Append(indent);
			}
		}

		internal static void writeString(StringBuilder sb, string text)
		{
			sb.Append('"');
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				switch (c)
				{
					case '"':
						sb.Append("\\\"");
						break;
					case '\\':
						sb.Append("\\\\");
						break;
					case '\b':
						sb.Append("\\b");
						break;
					case '\f':
						sb.Append("\\f");
						break;
					case '\n':
						sb.Append("\\n");
						break;
					case '\r':
						sb.Append("\\r");
						break;
					case '\t':
						sb.Append("\\t");
						break;
					default:
						if (c < ' ' || c == '\u2028' || c == '\u2029')
						{
							sb.Append("\\u");
							sb.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		internal static double parseDouble(string text)
		{
			double result;
			// Uses the invariant culture, so "1.5" reads the same under any system locale; null or
			// unreadable text gives 0.
			if (text != null && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return 0;
		}

		internal static long parseLong(string text)
		{
			if (text == null)
			{
				return 0;
			}

			text = text.Trim();
			long result;
			// An integer text is tried first. A float text such as "2.9" or "1e3" is then
			// truncated toward zero (2, 1000), numbers beyond the long range saturate at its ends,
			// and NaN or unreadable text gives 0.
			if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			double number;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && !double.IsNaN(number))
			{
				if (number >= long.MaxValue)
				{
					return long.MaxValue;
				}
				if (number <= long.MinValue)
				{
					return long.MinValue;
				}
				return (long)number;
			}
			return 0;
		}

		internal static bool parseBool(string text)
		{
			if (text == null)
			{
				return false;
			}

			text = text.Trim();
			bool result;
			// bool.TryParse ignores case, and the text is already trimmed, so " TRUE " is true; a
			// number is true when non-zero, and anything else is false.
			if (bool.TryParse(text, out result))
			{
				return result;
			}

			double number;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return number != 0;
			}
			return false;
		}

		public static implicit operator string(JSONNode node)
		{
			// Implicit, so a node can stand wherever a string is expected; a null node stays null.
			return ReferenceEquals(node, null) ? null : node.Value;
		}

		/// <summary>
		/// These explicit casts give 0, or false for bool, on a null node instead of throwing, so
		/// an indexer result of null can be cast straight to a number.
		/// </summary>
		public static explicit operator float(JSONNode node)
		{
			return ReferenceEquals(node, null) ? 0 : node.AsFloat;
		}

		public static explicit operator long(JSONNode node)
		{
			return ReferenceEquals(node, null) ? 0 : node.AsLong;
		}

		public static explicit operator int(JSONNode node)
		{
			return ReferenceEquals(node, null) ? 0 : node.AsInt;
		}

		public static explicit operator bool(JSONNode node)
		{
			return !ReferenceEquals(node, null) && node.AsBool;
		}
	}
}
