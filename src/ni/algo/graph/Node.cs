/*
 * Graph node holding a value, its adjacency list and the fields WaveSearch writes while searching.
 * linkBiDirection adds each link in both directions. clearState puts the search fields back to
 * unreached: cost int.MaxValue, no previous node, and neither opened nor closed.
 */
using System.Collections.Generic;

namespace ni.algo.graph {

	//---------------------------------------------------------------------------------------
	//*
	// o Graph node: a value and the nodes it leads to
	//*/
	public class Node<T> {
		//---------------------------------------------------------------------------------------
		internal const int NOT_REACHED = int.MaxValue;

		private T             myValue;
		private List<Node<T>> myChildren = new List<Node<T>>();

		// wave search state, cleared by Graph.clearNodeStates()
		internal int     myWaveCost = NOT_REACHED;
		/// <summary>
		/// The node the cheapest known path came from; WaveSearch follows these links back from the
		/// finish to build the path.
		/// </summary>
		internal Node<T> myWavePrevious;
		/// <summary>
		/// True while the node sits in the search's open list, so it is added to that list only
		/// once.
		/// </summary>
		internal bool    myWaveOpened;
		/// <summary>
		/// Closed nodes have a final cost and are skipped when their neighbours are relaxed.
		/// </summary>
		internal bool    myWaveClosed;


		//---------------------------------------------------------------------------------------
		public Node(T value) {
			myValue = value;

		} // constructor


		//---------------------------------------------------------------------------------------
		public T getValue() {
			return myValue;

		} // getValue()


		//---------------------------------------------------------------------------------------
		public List<Node<T>> getChildren() {
			// Returns the live list, so a caller that edits it changes this node's links directly.
			return myChildren;

		} // getChildren()


		//---------------------------------------------------------------------------------------
		public void linkBiDirection(Node<T> node) {
			// Null and self links are ignored, and the Contains checks stop a pair from being
			// linked twice.
			if (node == null || node == this) return;

			if (!myChildren.Contains(node))      myChildren.Add(node);
			if (!node.myChildren.Contains(this)) node.myChildren.Add(this);

		} // linkBiDirection()


		//---------------------------------------------------------------------------------------
		internal void clearState() {
			myWaveCost     = NOT_REACHED;
			myWavePrevious = null;
			myWaveOpened   = false;
			myWaveClosed   = false;

		} // clearState()

	} // Node

} // ni.algo.graph
