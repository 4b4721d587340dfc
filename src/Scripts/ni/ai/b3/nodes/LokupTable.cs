/*
 * Maps Str keys to tree root nodes; get returns null for an unknown key, while adding a duplicate
 * key throws.
 */
using System.Collections.Generic;
using ni.utils.str;

namespace ni.ai.b3 {
	public class LookupTable : ILookupTable {

		private Dictionary<Str, Node> myBTrees = new Dictionary<Str, Node>();

		public void addBTree(Str key, Node root) {
			myBTrees.Add(key, root);
		}
		
		public Node get(Str key) {
			Node node = null;
			myBTrees.TryGetValue(key, out node);
			return node;
		}
	}
}
