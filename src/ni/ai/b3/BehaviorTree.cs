using ni.utils.debug;

namespace ni.ai.b3
{
	// a behaviour tree as AIEngine keeps it: the root node that a blackboard is given as its root task
	public class BehaviorTree
	{
		private Node myRoot;

		public BehaviorTree(Node root)
		{
			Guard.NullArgument(root, "root");
			myRoot = root;
		}

		public static implicit operator BehaviorTree(Node root)
		{
			return root == null ? null : new BehaviorTree(root);
		}

		public static implicit operator Node(BehaviorTree tree)
		{
			return tree == null ? null : tree.myRoot;
		}
	}
}
