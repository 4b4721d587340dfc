/*
 * Ordered set of keys stored as a red-black tree and compared through an IComparer, or
 * Comparer.Default when none is given. One shared sentinel stands for every empty child and for
 * the root's parent, so the rotation, transplant and fixup code never tests links for null. Insert
 * and delete make a plain binary-search-tree change, then recolour and rotate. Callers walk the
 * keys in ascending order with GetMinimumNode and GetNext, which return null instead of the
 * sentinel.
 */
using System.Collections;

namespace ni.algo.tree {

	//---------------------------------------------------------------------------------------
	//*
	// o Ordered set of keys: keys equal by the comparer are stored once
	//*/
	public class RedBlackTree {
		//---------------------------------------------------------------------------------------
		private IComparer myComparer;
		/// <summary>
		/// The sentinel is black and links to itself. Delete may temporarily set its parent;
		/// RB_Delete sets it back to itself afterwards.
		/// </summary>
		private RBNode    myNil;
		private RBNode    myRoot;
		private int       myCount;


		//---------------------------------------------------------------------------------------
		public RedBlackTree() : this(null) {

		} // constructor


		//---------------------------------------------------------------------------------------
		public RedBlackTree(IComparer comparer) {
			// Comparer.Default compares the keys through IComparable and throws if neither key
			// supports it.
			myComparer = comparer != null ? comparer : Comparer.Default;

			myNil          = new RBNode(null);
			myNil.myIsRed  = false;
			myNil.myLeft   = myNil;
			myNil.myRight  = myNil;
			myNil.myParent = myNil;

			myRoot = myNil;

		} // constructor


		//---------------------------------------------------------------------------------------
		public int Count {
			get {
				return myCount;
			}
		}


		//---------------------------------------------------------------------------------------
		public void Clear() {
			if (myRoot != myNil) {
				// An explicit stack walks the tree without recursion, whatever its depth.
				Stack stack = new Stack();
				stack.Push(myRoot);
				while (stack.Count > 0) {
					RBNode node = (RBNode)stack.Pop();
					if (node.myLeft != myNil)  stack.Push(node.myLeft);
					if (node.myRight != myNil) stack.Push(node.myRight);
					// The children are pushed first because _detach nulls the links. Detached
					// nodes lose their owner, so handles held by callers fail the owner checks.
					_detach(node);
				}
			}

			myRoot  = myNil;
			myCount = 0;

		} // Clear()


		//---------------------------------------------------------------------------------------
		public RBNode RB_Insert(object key) {
			RBNode parent = myNil;
			RBNode current = myRoot;
			int cmp = 0;

			while (current != myNil) {
				cmp = myComparer.Compare(key, current.myKey);
				// An equal key replaces the stored key in its node. The count is unchanged and the
				// existing node is returned.
				if (cmp == 0) {
					current.myKey = key;
					return current;
				}

				parent  = current;
				current = cmp < 0 ? current.myLeft : current.myRight;
			}

			RBNode node   = new RBNode(key);
			// A red node keeps every black height the same; only a red parent can break a rule,
			// and _insertFixup repairs that.
			node.myIsRed  = true;
			node.myLeft   = myNil;
			node.myRight  = myNil;
			node.myParent = parent;
			node.myOwner  = this;

			// cmp still holds the result of the last comparison, which picks the side of the
			// parent.
			if (parent == myNil) {
				myRoot = node;
			} else if (cmp < 0) {
				parent.myLeft = node;
			} else {
				parent.myRight = node;
			}

			myCount++;
			_insertFixup(node);

			return node;

		} // RB_Insert()


		//---------------------------------------------------------------------------------------
		public bool RB_Delete(object key) {
			RBNode node = _find(key);
			if (node == null) return false;

			RB_Delete(node);
			return true;

		} // RB_Delete()


		//---------------------------------------------------------------------------------------
		public void RB_Delete(RBNode z) {
			// Nodes from another tree, or nodes already removed, have a different owner and are
			// ignored.
			if (z == null || z.myOwner != this) return;

			RBNode y = z;
			bool   yWasRed = y.myIsRed;
			RBNode x;

			// With at most one child, z is replaced by that child; with two children, its in-order
			// successor y takes its place.
			if (z.myLeft == myNil) {
				x = z.myRight;
				_transplant(z, z.myRight);
			} else if (z.myRight == myNil) {
				x = z.myLeft;
				_transplant(z, z.myLeft);
			} else {
				// The successor is the minimum of the right subtree, so it has no left child.
				y = _minimum(z.myRight);
				yWasRed = y.myIsRed;
				x = y.myRight;

				if (y.myParent == z) {
					// x may be the sentinel; its parent is set so that _deleteFixup can climb from
					// it.
					x.myParent = y;
				} else {
					_transplant(y, y.myRight);
					y.myRight = z.myRight;
					y.myRight.myParent = y;
				}

				_transplant(z, y);
				y.myLeft = z.myLeft;
				y.myLeft.myParent = y;
				// y takes z's colour, so only y's old position can lose a black.
				y.myIsRed = z.myIsRed;
			}

			// Removing a red node leaves every black height the same, so no fixup is needed.
			if (!yWasRed) _deleteFixup(x);

			// _transplant or the step above may have set the sentinel's parent; it is set back to
			// the sentinel itself.
			myNil.myParent = myNil;
			_detach(z);
			myCount--;

		} // RB_Delete()


		//---------------------------------------------------------------------------------------
		public RBNode GetMinimumNode() {
			// An empty tree gives null, not the sentinel.
			if (myRoot == myNil) return null;

			return _minimum(myRoot);

		} // GetMinimumNode()


		//---------------------------------------------------------------------------------------
		public RBNode GetNext(RBNode node) {
			if (node == null || node.myOwner != this) return null;

			// With a right subtree, the successor is that subtree's minimum.
			if (node.myRight != myNil) return _minimum(node.myRight);

			RBNode parent = node.myParent;
			// Climbs while coming up from a right child. For keys 1, 2, 3 rooted at 2, the next
			// node after 3 climbs past 2, reaches the sentinel and returns null.
			while (parent != myNil && node == parent.myRight) {
				node   = parent;
				parent = parent.myParent;
			}

			return parent == myNil ? null : parent;

		} // GetNext()


		//---------------------------------------------------------------------------------------
		private RBNode _find(object key) {
			RBNode current = myRoot;
			while (current != myNil) {
				int cmp = myComparer.Compare(key, current.myKey);
				if (cmp == 0) return current;

				current = cmp < 0 ? current.myLeft : current.myRight;
			}

			return null;

		} // _find()


		//---------------------------------------------------------------------------------------
		private RBNode _minimum(RBNode node) {
			while (node.myLeft != myNil) node = node.myLeft;

			return node;

		} // _minimum()


		//---------------------------------------------------------------------------------------
		private void _detach(RBNode node) {
			node.myOwner  = null;
			node.myLeft   = null;
			node.myRight  = null;
			node.myParent = null;

		} // _detach()


		//---------------------------------------------------------------------------------------
		private void _rotateLeft(RBNode x) {
			// Left rotation: x's right child y becomes the parent of x. In-order key order is
			// unchanged.
			RBNode y = x.myRight;

			x.myRight = y.myLeft;
			if (y.myLeft != myNil) y.myLeft.myParent = x;

			y.myParent = x.myParent;
			if (x.myParent == myNil) {
				myRoot = y;
			} else if (x == x.myParent.myLeft) {
				x.myParent.myLeft = y;
			} else {
				x.myParent.myRight = y;
			}

			y.myLeft = x;
			x.myParent = y;

		} // _rotateLeft()


		//---------------------------------------------------------------------------------------
		private void _rotateRight(RBNode x) {
			// Mirror of _rotateLeft: x's left child becomes the parent of x.
			RBNode y = x.myLeft;

			x.myLeft = y.myRight;
			if (y.myRight != myNil) y.myRight.myParent = x;

			y.myParent = x.myParent;
			if (x.myParent == myNil) {
				myRoot = y;
			} else if (x == x.myParent.myRight) {
				x.myParent.myRight = y;
			} else {
				x.myParent.myLeft = y;
			}

			y.myRight = x;
			x.myParent = y;

		} // _rotateRight()


		//---------------------------------------------------------------------------------------
		private void _transplant(RBNode u, RBNode v) {
			if (u.myParent == myNil) {
				myRoot = v;
			} else if (u == u.myParent.myLeft) {
				u.myParent.myLeft = v;
			} else {
				u.myParent.myRight = v;
			}

			// This also sets the parent when v is the sentinel; RB_Delete relies on it to start
			// the fixup.
			v.myParent = u.myParent;

		} // _transplant()


		//---------------------------------------------------------------------------------------
		private void _insertFixup(RBNode z) {
			// The root is black, so a red parent is never the root and the grandparent is a real
			// node.
			while (z.myParent.myIsRed) {
				RBNode grand = z.myParent.myParent;

				if (z.myParent == grand.myLeft) {
					RBNode uncle = grand.myRight;
					// Red uncle: parent and uncle turn black, the grandparent turns red, and the
					// check repeats two levels up.
					if (uncle.myIsRed) {
						z.myParent.myIsRed = false;
						uncle.myIsRed      = false;
						grand.myIsRed      = true;
						z = grand;
					} else {
						// If z is an inner child, a rotation turns it into an outer child before
						// the final rotation.
						if (z == z.myParent.myRight) {
							z = z.myParent;
							_rotateLeft(z);
						}
						z.myParent.myIsRed = false;
						z.myParent.myParent.myIsRed = true;
						_rotateRight(z.myParent.myParent);
					}
				} else {
					RBNode uncle = grand.myLeft;
					if (uncle.myIsRed) {
						z.myParent.myIsRed = false;
						uncle.myIsRed      = false;
						grand.myIsRed      = true;
						z = grand;
					} else {
						if (z == z.myParent.myLeft) {
							z = z.myParent;
							_rotateRight(z);
						}
						z.myParent.myIsRed = false;
						z.myParent.myParent.myIsRed = true;
						_rotateLeft(z.myParent.myParent);
					}
				}
			}

			// Painting the root black may raise the black height of every path by one, which keeps
			// the rules.
			myRoot.myIsRed = false;

		} // _insertFixup()


		//---------------------------------------------------------------------------------------
		private void _deleteFixup(RBNode x) {
			// x carries an extra black. The loop ends when x is red, and is then painted black, or
			// when x reaches the root.
			while (x != myRoot && !x.myIsRed) {
				if (x == x.myParent.myLeft) {
					RBNode w = x.myParent.myRight;
					// Red sibling: a rotation gives x a black sibling so that one of the later
					// cases applies.
					if (w.myIsRed) {
						w.myIsRed = false;
						x.myParent.myIsRed = true;
						_rotateLeft(x.myParent);
						w = x.myParent.myRight;
					}
					// Both nephews black: the sibling turns red and the extra black moves up to
					// the parent.
					if (!w.myLeft.myIsRed && !w.myRight.myIsRed) {
						w.myIsRed = true;
						x = x.myParent;
					} else {
						// Far nephew black: a rotation at the sibling makes the far nephew red,
						// for the final case.
						if (!w.myRight.myIsRed) {
							w.myLeft.myIsRed = false;
							w.myIsRed = true;
							_rotateRight(w);
							w = x.myParent.myRight;
						}
						// Final case: the rotation at the parent absorbs the extra black, and x =
						// root ends the loop.
						w.myIsRed = x.myParent.myIsRed;
						x.myParent.myIsRed = false;
						w.myRight.myIsRed = false;
						_rotateLeft(x.myParent);
						x = myRoot;
					}
				} else {
					RBNode w = x.myParent.myLeft;
					if (w.myIsRed) {
						w.myIsRed = false;
						x.myParent.myIsRed = true;
						_rotateRight(x.myParent);
						w = x.myParent.myLeft;
					}
					if (!w.myRight.myIsRed && !w.myLeft.myIsRed) {
						w.myIsRed = true;
						x = x.myParent;
					} else {
						if (!w.myLeft.myIsRed) {
							w.myRight.myIsRed = false;
							w.myIsRed = true;
							_rotateLeft(w);
							w = x.myParent.myLeft;
						}
						w.myIsRed = x.myParent.myIsRed;
						x.myParent.myIsRed = false;
						w.myLeft.myIsRed = false;
						_rotateRight(x.myParent);
						x = myRoot;
					}
				}
			}

			x.myIsRed = false;

		} // _deleteFixup()

	} // RedBlackTree

} // ni.algo.tree
