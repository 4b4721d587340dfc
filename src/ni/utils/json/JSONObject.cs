/*
 * Keeps a JSON object's members in insertion order by pairing a key list with an ordinal
 * dictionary. Every add, remove and write goes through both, so they always hold the same keys.
 * Reads by a missing key or a bad index return null, and null values are stored as JSONNull.
 * Writing emits compact text when indent is null and one member per line otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ni.utils.json
{
	public class JSONObject : JSONNode
	{
		/// <summary>
		/// Key order for index access and output; its keys always match the dictionary's.
		/// </summary>
		private readonly List<string> myKeys = new List<string>();
		private readonly Dictionary<string, JSONNode> myValues = new Dictionary<string, JSONNode>(StringComparer.Ordinal);

		public override JSONNodeType Tag
		{
			get
			{
				return JSONNodeType.Object;
			}
		}

		public override int Count
		{
			get
			{
				return myKeys.Count;
			}
		}

		/// <summary>
		/// Assigning through the string indexer replaces an existing key in place without changing
		/// its position.
		/// </summary>
		public override JSONNode this[string key]
		{
			get
			{
				return getValue(key);
			}
			set
			{
				Add(key, value);
			}
		}

		/// <summary>
		/// Out-of-range reads return null, but out-of-range writes throw, since there is no key to
		/// assign to.
		/// </summary>
		public override JSONNode this[int index]
		{
			get
			{
				if (index < 0 || index >= myKeys.Count)
				{
					return null;
				}
				return myValues[myKeys[index]];
			}
			set
			{
				if (index < 0 || index >= myKeys.Count)
				{
					throw new ArgumentOutOfRangeException("index", index, "JSON object has " + myKeys.Count + " keys");
				}
				myValues[myKeys[index]] = value ?? new JSONNull();
			}
		}

		public override IEnumerable<string> Keys
		{
			get
			{
				// Returns a copy, so callers can remove keys while enumerating.
				return new List<string>(myKeys);
			}
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				List<JSONNode> children = new List<JSONNode>(myKeys.Count);
				for (int i = 0; i < myKeys.Count; i++)
				{
					children.Add(myValues[myKeys[i]]);
				}
				return children;
			}
		}

		public bool containsKey(string key)
		{
			return key != null && myValues.ContainsKey(key);
		}

		public string getKey(int index)
		{
			if (index < 0 || index >= myKeys.Count)
			{
				return null;
			}
			return myKeys[index];
		}

		public JSONNode getValue(string key)
		{
			JSONNode value;
			if (key == null || !myValues.TryGetValue(key, out value))
			{
				return null;
			}
			return value;
		}

		public override void Add(string key, JSONNode node)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			if (!myValues.ContainsKey(key))
			{
				myKeys.Add(key);
			}
			myValues[key] = node ?? new JSONNull();
		}

		public override JSONNode Remove(string key)
		{
			JSONNode value;
			if (key == null || !myValues.TryGetValue(key, out value))
			{
				return null;
			}

			myValues.Remove(key);
			myKeys.Remove(key);
			return value;
		}

		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= myKeys.Count)
			{
				return null;
			}
			return Remove(myKeys[index]);
		}

		/// <summary>
		/// Matches by reference identity and removes only the first member holding that node.
		/// </summary>
		public override JSONNode Remove(JSONNode node)
		{
			for (int i = 0; i < myKeys.Count; i++)
			{
				if (ReferenceEquals(myValues[myKeys[i]], node))
				{
					return Remove(myKeys[i]);
				}
			}
			return null;
		}

		internal override void write(StringBuilder sb, string indent, int level)
		{
			if (myKeys.Count == 0)
			{
				sb.Append("{}");
				return;
			}

			sb.Append('{');
			for (int i = 0; i < myKeys.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				// With indent set, each member starts a new line at level + 1 and the closing
				// brace goes back to level; compact output leaves out both the newlines and the
				// space after the colon.
				if (indent != null)
				{
					writeNewLine(sb, indent, level + 1);
				}
				writeString(sb, myKeys[i]);
				sb.Append(indent != null ? ": " : ":");
				myValues[myKeys[i]].write(sb, indent, level + 1);
			}
			if (indent != null)
			{
				writeNewLine(sb, indent, level);
			}
			sb.Append('}');
		}
	}
}
