using System.Collections.Generic;

namespace ni.ai.b3
{
	// a node with children that it runs in order (a sequence, a selector)
	public abstract class NodeCollection : Node
	{
		private List<Node> myNodes;

		public NodeCollection(string name) : base(name)
		{
			myNodes = new List<Node>();
		}

		public NodeCollection(string name, Node[] nodes) : base(name)
		{
			myNodes = new List<Node>(nodes);
		}

		public NodeCollection(string name, List<Node> nodes) : base(name)
		{
			myNodes = new List<Node>(nodes);
		}

		public List<Node> getNodes()
		{
			return myNodes;
		}
	}
}
