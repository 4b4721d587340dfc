/*
 * Holds one shared, process-wide lookup table and forwards tree registration and retrieval by key
 * to it.
 */
namespace ni.ai.b3 {

	public static class AIEngine {
		public static LookupTable myLookupTable = new LookupTable();
		
		public static void addBTree(ni.utils.str.Str key, Node root) {
			myLookupTable.addBTree(key, root);
		}
		
		public static Node getBTree(ni.utils.str.Str key) {
			return myLookupTable.get(key);
		}
	}
}
