/*
 * One-shot teardown object. While it is alive, handlers are stored, optionally under a Str key; a
 * handler with an equal key replaces the earlier one in place. destroy() runs the constructor's
 * handler first, then the others in the order they were added. After destruction, addHandler calls
 * a new handler at once instead of storing it. A throwing handler does not stop the rest; the
 * first exception is rethrown after all of them have run.
 */
using System;
using System.Collections.Generic;
using ni.events;
using ni.utils.str;

namespace ni.algo.types {

	//---------------------------------------------------------------------------------------
	//*
	// o Alive until destroy(): then calls its own destroy handler and the hooks added to it, once
	//*/
	public class Destroyable : IDestroyable {
		//---------------------------------------------------------------------------------------
		private HookHandler       myDestroyHandler;
		/// <summary>
		/// myHandlers and myKeys are parallel lists: the same index holds a handler and its key,
		/// which may be null.
		/// </summary>
		private List<HookHandler> myHandlers = new List<HookHandler>();
		private List<Str>         myKeys     = new List<Str>();
		private bool              myIsAlive  = true;


		//---------------------------------------------------------------------------------------
		public Destroyable(HookHandler destroyHandler) {
			myDestroyHandler = destroyHandler;

		} // constructor


		//---------------------------------------------------------------------------------------
		public bool isAlive() {
			return myIsAlive;

		} // isAlive()


		//---------------------------------------------------------------------------------------
		public void addHandler(HookHandler handler, Str key = null) {
			if (handler == null) return;

			if (!myIsAlive) {
				// The object is already destroyed, so a late handler is called at once.
				handler();
				return;
			}

			if (key != null) {
				for (int i = 0; i < myKeys.Count; i++) {
					// The static Equals handles null keys. A match replaces the handler at the
					// same position, so the run order is kept.
					if (Equals(myKeys[i], key)) {
						myHandlers[i] = handler;
						return;
					}
				}
			}

			// Handlers without a key never replace others, so the same handler added twice runs
			// twice.
			myHandlers.Add(handler);
			myKeys.Add(key);

		} // addHandler()


		//---------------------------------------------------------------------------------------
		public void removeHandler(HookHandler handler) {
			for (int i = 0; i < myHandlers.Count; i++) {
				// Delegate == compares the target and the method; only the first match is removed.
				if (myHandlers[i] == handler) {
					myHandlers.RemoveAt(i);
					myKeys.RemoveAt(i);
					return;
				}
			}

		} // removeHandler()


		//---------------------------------------------------------------------------------------
		public HookHandler getHandlerAndRemove(Str key) {
			for (int i = 0; i < myKeys.Count; i++) {
				if (Equals(myKeys[i], key)) {
					HookHandler handler = myHandlers[i];
					myHandlers.RemoveAt(i);
					myKeys.RemoveAt(i);
					return handler;
				}
			}

			return null;

		} // getHandlerAndRemove()


		//---------------------------------------------------------------------------------------
		public void destroy() {
			if (!myIsAlive) return;

			myIsAlive = false;

			// The handlers are copied and the lists cleared before any call. A handler that adds
			// or removes handlers during the run does not change this run, and addHandler runs a
			// new handler at once because myIsAlive is already false.
			List<HookHandler> handlers = new List<HookHandler>(myHandlers.Count + 1);
			if (myDestroyHandler != null) handlers.Add(myDestroyHandler);
			handlers.AddRange(myHandlers);

			myDestroyHandler = null;
			myHandlers.Clear();
			myKeys.Clear();

			Exception error = null;
			for (int i = 0; i < handlers.Count; i++) {
				try {
					handlers[i]();
				} catch (Exception e) {
					if (error == null) error = e;
				}
			}

			// throw error rethrows the caught exception object, which replaces its original stack
			// trace.
			if (error != null) throw error;

		} // destroy()

	} // Destroyable

} // ni.algo.types
