/*
 * Uses a linked list as a stack whose top is the last node, and drops the oldest entry from the
 * bottom when a push goes over the size limit.
 */
using System;
using System.Collections.Generic;

namespace ni.algo.collection {
	//---------------------------------------------------------------------------------------
	[System.Serializable]
	public class FiniteStack<T> : LinkedList<T> {
		//---------------------------------------------------------------------------------------
		private uint myMaxSize;

		
		//---------------------------------------------------------------------------------------
		public FiniteStack(uint maxSize = UInt32.MaxValue) : base() {
			myMaxSize = maxSize;

		} // constructor


		//---------------------------------------------------------------------------------------
		public T peek() {
			// Unlike pop and peekPrev, this reads Last directly and so throws on an empty stack
			// instead of returning a default.
			return Last.Value;
			
		} // peek()


		//---------------------------------------------------------------------------------------
		public T peekPrev() {
			LinkedListNode<T> node = Last;

			if (node != null) {
				// This is the second item from the top; the default is returned when fewer than
				// two items are held.
				node = Last.Previous;
				if (node != null) return node.Value;
			}

			return default(T);

		} // peekPrev()


		//---------------------------------------------------------------------------------------
		public T pop() {
			LinkedListNode<T> node = Last;

			if (node != null) {
				RemoveLast();
				return node.Value;
			}
			
			return default(T);
			
		} // pop()


		//---------------------------------------------------------------------------------------
		public void push(T value) {
			LinkedListNode<T> node = new LinkedListNode<T>(value);
			AddLast(node);
			
			// With a limit of 3 holding a, b, c, pushing d leaves b, c, d; a limit of 0 keeps the
			// stack always empty.
			if (Count > myMaxSize) RemoveFirst();
			
		} // push()


	} // FiniteStack
	
} // ni.algo.collection
