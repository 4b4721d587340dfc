/*
 * Keeps nodes in insertion order for lookup by index, and a dictionary from each value to a node.
 * Nodes are linked through Node.linkBiDirection. WaveSearch stores its search state on the nodes,
 * and clearNodeStates resets it on every node.
 */
using System.Collections.Generic;

namespace ni.algo.graph {

	//---------------------------------------------------------------------------------------
	//*
	// o Graph of nodes reachable by index and by value
	//*/
	public class Graph<T> {
		//---------------------------------------------------------------------------------------
		private List<Node<T>>          myNodes   = new List<Node<T>>();
		private Dictionary<T, Node<T>> myByValue = new Dictionary<T, Node<T>>();


		//---------------------------------------------------------------------------------------
		public Graph() {

		} // constructor


		//---------------------------------------------------------------------------------------
		public Node<T> addNode(T value) {
			Node<T> node = new Node<T>(value);
			myNodes.Add(node);
			// Only the first node added with a given value goes into the dictionary; later nodes
			// with an equal value, and nodes with null values, are reachable by index only.
			if (value != null && !myByValue.ContainsKey(value)) myByValue.Add(value, node);

			return node;

		} // addNode()


		//---------------------------------------------------------------------------------------
		public Node<T> getNode(int index) {
			// An out-of-range index returns null instead of throwing.
			if (index < 0 || index >= myNodes.Count) return null;

			return myNodes[index];

		} // getNode()


		//---------------------------------------------------------------------------------------
		public Node<T> getNode(T value) {
			// Dictionary throws on a null key, so null is answered here with null.
			if (value == null) return null;

			Node<T> node;
			myByValue.TryGetValue(value, out node);
			return node;

		} // getNode()


		//---------------------------------------------------------------------------------------
		public int getNodesCount() {
			return myNodes.Count;

		} // getNodesCount()


		//---------------------------------------------------------------------------------------
		public void clearNodeStates() {
			for (int i = 0; i < myNodes.Count; i++) myNodes[i].clearState();

		} // clearNodeStates()


		//---------------------------------------------------------------------------------------
		public void clear() {
			// Only the graph's references are dropped; the nodes keep their links to each other.
			myNodes.Clear();
			myByValue.Clear();

		} // clear()

	} // Graph

} // ni.algo.graph
