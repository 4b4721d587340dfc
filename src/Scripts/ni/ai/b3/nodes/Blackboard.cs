/*
 * Holds the per-entity state a behaviour tree runs against: flag, float and string variables, plus
 * a stack of entries for nodes that answered Running. Each think call first resumes that stack
 * from the top, handing each finished node's result down to the entry beneath it. Only when the
 * stack was empty at the start of the tick does it run the root task afresh. Nodes keep per-run
 * counters and deadlines in the current stack entry, which pushStackEntry and popStackEntry move.
 * Replacing the root or calling reset clears the stack at the start of the next tick.
 */
using System.Collections.Generic;
using ni.ee;
using ni.utils.debug;
using ni.utils.str;
using UnityEngine;

namespace ni.ai.b3 {

	public class Blackboard
	{
		public class StackEntry
		{
			public List<Node> myNodes;
			/// <summary>
			/// Per-run scratch values for the node on this entry; a new entry starts them at zero,
			/// so counters and deadlines restart whenever the node is pushed again.
			/// </summary>
			public int myInt;
			public float myFloat;
			public Node myNode;
			public Node node;
		}

		public delegate void SignalDelegate (string signal);
		
		private VersionedEntity myEntity;
		private IEnvironment myEnvironment;
		/// <summary>
		/// A name counts as true only while it is in the set, so a missing name reads as false.
		/// </summary>
		private HashSet<Str> myBoolVariables = new HashSet<Str>();
		private System.Collections.Generic.Dictionary<Str,float> myFloatsVariables = new System.Collections.Generic.Dictionary<Str, float>();
		private System.Collections.Generic.Dictionary<Str,string> myStringsVariables = new System.Collections.Generic.Dictionary<Str, string>();

		private Stack<StackEntry> myCallStack = new Stack<StackEntry>();
		private Node myRootTask;
		
		private SignalDelegate mySignalDelegate;
		private StackEntry myCurrentStackEntry;
		/// <summary>
		/// Cleared by setRootTask so that a tick already in progress stops resuming old entries and
		/// does not pop the replaced root.
		/// </summary>
		private bool myRootTaskValid = true;
		private bool myWillReset;
		
		public Blackboard(VersionedEntity entity, IEnvironment environment) {
			myEntity = entity;
			myEnvironment = environment;
		}

		public void setSignalDelegate(SignalDelegate signalDelegate) {
			mySignalDelegate = signalDelegate;
		}
		
		public void fireSignal(string signal) {
			if (mySignalDelegate != null) {
				mySignalDelegate(signal);
			}
		}
		
		public Node getRootTask() {
			return myRootTask;
		}
		
		public void setRootTask(Node rootTask) {
			Guard.NullArgument(rootTask, "rootTask");
			myWillReset = true;
			myRootTask = rootTask;
			myRootTaskValid = false;
		}
		
		public void pushStackEntry(Node node) {
			var entry = new StackEntry();
			entry.node = node;
			
			myCallStack.Push(entry);
			myCurrentStackEntry = entry;
		}

		public StackEntry popStackEntry(Node node) {
			StackEntry entry = myCallStack.Pop();
			
			// Entries must be popped in the order they were pushed; a mismatch is only logged, and
			// the popped entry is still returned.
			if (entry.node != node) {
				Debug.LogError("There is bug");
			}

			if (myCallStack.Count > 0) {
				myCurrentStackEntry = myCallStack.Peek();
			} else {
				myCurrentStackEntry = null;
			}
			
			return entry;
		}
		
		public StackEntry getCurrentNode() {
			return myCurrentStackEntry;
		}
		
		public NodeResult think() {
			myRootTaskValid = true;
			
			Node lastRootTask = myRootTask;
			
			NodeResult result = _think();

			// A root replaced during this tick would leave stale entries behind, so they are
			// dropped here rather than resumed next tick.
			if (lastRootTask != myRootTask) {
				myCallStack.Clear();
			}

			return result;
		}
		
		public NodeResult _think() {
			if (myWillReset) {
                myCallStack.Clear();
				myWillReset = false;
			}
		
			NodeResult result = NodeResult.Running;

			bool oldStackHasEntries = myCallStack.Count > 0;

			while (myCallStack.Count > 0 && myRootTaskValid) {
				myCurrentStackEntry = myCallStack.Peek();
				// The first resumed node receives Running; each later one receives the result of
				// the entry just popped above it, so a child's Success or Failure reaches its
				// parent.
				result = myCurrentStackEntry.node.doJob(myEntity, this, result);
				if (result == NodeResult.Running) {
					return NodeResult.Running;
				}
				myCallStack.Pop();

				if (myCallStack.Count > 0) {
					myCurrentStackEntry = myCallStack.Peek();
				} else {
					myCurrentStackEntry = null;
				}
			}

			// Even when every resumed entry has finished, the tick reports Running, and the root
			// only starts again on the next tick.
			if (oldStackHasEntries == true) {
				return NodeResult.Running;
			}

			pushStackEntry(myRootTask);
			NodeResult r = myRootTask.doJob(myEntity, this, NodeResult.Running);
			// If the root replaced itself during doJob, its entry is left for the pending reset to
			// clear.
			if (r != NodeResult.Running && myRootTaskValid) {
				popStackEntry(myRootTask);
			}

			return r;
		}
		
		public Entity getEntity() {
			return myEntity;
		}
		
		public IEnvironment getEnvironment() {
			return myEnvironment;
		}
		
		public virtual void reset() {
			myWillReset = true;
			myBoolVariables.Clear();
			myFloatsVariables.Clear();
			myStringsVariables.Clear();
		}
		
		public void setBoolVar(Str name, bool value) {
			if (value) {
				myBoolVariables.Add(name);
			} else {
				myBoolVariables.Remove(name);
			}
		}
		
		public bool getBoolVar(Str name) {
			return myBoolVariables.Contains(name);
		}

		public void setFloatVar(Str name, float value) {
			myFloatsVariables[name] = value;
		}
		
		public float getFloatVar(Str name) {
			// Unset names read as 0, and unset strings below read as null.
			float value = 0;
			myFloatsVariables.TryGetValue(name, out value);
			return value;
		}

		public void setStringVar(Str name, string value) {
			myStringsVariables[name] = value;
		}
		
		public string getStringVar(Str name) {
			string value = null;
			myStringsVariables.TryGetValue(name, out value);
			return value;
		}
	}
}
