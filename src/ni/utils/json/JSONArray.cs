/*
 * An ordered list of JSON nodes that never holds null, because Add and the index setter store a
 * JSONNull in its place. Out-of-range reads and removals return null instead of throwing.
 */
using System.Collections.Generic;
using System.Text;

namespace ni.utils.json
{
	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> myList = new List<JSONNode>();

		public override JSONNodeType Tag
		{
			get
			{
				return JSONNodeType.Array;
			}
		}

		public override int Count
		{
			get
			{
				return myList.Count;
			}
		}

		public override JSONNode this[int index]
		{
			get
			{
				if (index < 0 || index >= myList.Count)
				{
					return null;
				}
				return myList[index];
			}
			set
			{
				// An index outside the list appends rather than failing, so a[5] = x on a two-item
				// array makes x the third item.
				if (index < 0 || index >= myList.Count)
				{
					Add(value);
				}
				else
				{
					myList[index] = value ?? new JSONNull();
				}
			}
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				// Returns a copy, so a foreach over the array may add or remove items without
				// breaking the enumerator.
				return new List<JSONNode>(myList);
			}
		}

		public override void Add(string key, JSONNode node)
		{
			// The key is dropped, so an array takes keyed adds as plain appends.
			Add(node);
		}

		public override void Add(JSONNode node)
		{
			myList.Add(node ?? new JSONNull());
		}

		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= myList.Count)
			{
				return null;
			}

			JSONNode node = myList[index];
			myList.RemoveAt(index);
			return node;
		}

		public override JSONNode Remove(JSONNode node)
		{
			for (int i = 0; i < myList.Count; i++)
			{
				// Matches by reference, not by equal content.
				if (ReferenceEquals(myList[i], node))
				{
					return Remove(i);
				}
			}
			return null;
		}

		internal override void write(StringBuilder sb, string indent, int level)
		{
			if (myList.Count == 0)
			{
				sb.Append("[]");
				return;
			}

			// With the indent "  ", [1,2] is written as "[\n  1,\n  2\n]"; with no indent it is
			// written "[1,2]".
			sb.Append('[');
			for (int i = 0; i < myList.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				if (indent != null)
				{
					writeNewLine(sb, indent, level + 1);
				}
				myList[i].write(sb, indent, level + 1);
			}
			if (indent != null)
			{
				writeNewLine(sb, indent, level);
			}
			sb.Append(']');
		}
	}
}
