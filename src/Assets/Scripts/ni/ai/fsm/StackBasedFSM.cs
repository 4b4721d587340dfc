/*
 * Runs the state function on top of a stack on each update, suspending lower states until popped.
 */
using System.Collections.Generic;

namespace ni.ai.fsm {
	public class StackBasedFSM {
		public delegate void StateFunction();

		private Stack<StateFunction> stack;

		public StackBasedFSM() {
			stack = new Stack<StateFunction>();
		}

		public void update() {
			StateFunction func = getCurrentState();
			if (func != null) {
				func();
			}
		}

		public StateFunction popState() {
			return stack.Pop();
		}

		public void pushState(StateFunction state) {
			// A state already on top is not pushed twice.
			if (getCurrentState() != state) {
				stack.Push(state);
			}
		}

		public StateFunction getCurrentState() {
			return stack.Count > 0 ? stack.Peek() : null;
		}

		public void replaceState(StateFunction state) {
			// Stack.Pop throws when empty, so a state must be current.
			popState();
			pushState(state);
		}
	}
}
