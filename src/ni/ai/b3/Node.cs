using ni.ee;

namespace ni.ai.b3
{
	// a task of a behaviour tree; the blackboard runs it for its entity once a frame until it stops running.
	// childResult is the result of the child that the node pushed on the blackboard's stack, when it resumes after it
	public abstract class Node
	{
		private string myName;

		public Node(string name)
		{
			myName = name;
		}

		public abstract NodeResult doJob(VersionedEntity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running);

		public override string ToString()
		{
			return GetType().Name + " " + myName;
		}
	}
}
