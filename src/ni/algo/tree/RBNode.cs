/*
 * Node of RedBlackTree: one key, its colour, its child and parent links, and the tree that owns
 * it. Only the tree creates and relinks nodes. When a node leaves the tree, its owner is set to
 * null, so the tree's public methods ignore a stale handle to it.
 */
namespace ni.algo.tree {

	//---------------------------------------------------------------------------------------
	//*
	// o Node of the RedBlackTree: holds one key
	//*/
	public class RBNode {
		//---------------------------------------------------------------------------------------
		internal object       myKey;
		internal bool         myIsRed;
		internal RBNode       myLeft;
		internal RBNode       myRight;
		internal RBNode       myParent;
		internal RedBlackTree myOwner;


		//---------------------------------------------------------------------------------------
		internal RBNode(object key) {
			myKey = key;

		} // constructor


		//---------------------------------------------------------------------------------------
		public object Key {
			get {
				return myKey;
			}
		}

	} // RBNode

} // ni.algo.tree
