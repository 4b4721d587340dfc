/*
 * Keeps a growable array of slots, each holding a reusable object and a busy flag, and hands those
 * objects out and takes them back under one lock. Allocation and disposal both scan the slots with
 * a shared cursor, lastIndex. Each scan starts where the previous one stopped, runs to the end,
 * then wraps to the front and stops where it began. A slot's object is created through the creator
 * only the first time that slot is handed out, and it stays in the slot after disposal so later
 * allocations reuse it. The allocator and disposer hooks, when set, run on every hand-out and
 * every return.
 */
using System;

using ni.exceptions;

namespace ni.algo.cache {
	
	//---------------------------------------------------------------------------------------
    public class ObjectsPool {
		//---------------------------------------------------------------------------------------
		private static string DEFAULT_NAME = "noname";

		//---------------------------------------------------------------------------------------
		private object        mutex     = new object();
		private string        name;
		private ICreator      creator;
		private IAllocator    allocator;
		private IDisposer     disposer;
		private bool          autoExpand = true;
		/// <summary>
		/// Slots are never removed: the array only grows, one slot per expansion, and an entry's
		/// obj stays set once created.
		/// </summary>
		private PoolEntry[]   pool;
		/// <summary>
		/// Cursor shared by allocation and disposal scans; after a hand-out it points at the slot
		/// just given out, and after a disposal at the slot just freed, so the next allocation
		/// finds that slot at once.
		/// </summary>
		private int           lastIndex;
		/// <summary>
		/// Number of slots whose employed flag is 1; raised in allocElement and lowered in
		/// disposeElement.
		/// </summary>
		private volatile int  nEmployed; // employed in a pool!


		//---------------------------------------------------------------------------------------
		class PoolEntry {
			/// <summary>
			/// 1 while the object is handed out, 0 while the slot is free; disposing a slot whose
			/// flag is not 1 throws.
			/// </summary>
			public int      employed;
			public object   obj;

		} // PoolEntry


        //---------------------------------------------------------------------------------------
        public ObjectsPool(string name, int initialSize, ICreator   creator, IAllocator allocator, IDisposer disposer) {
			_init(name, initialSize, creator, allocator, disposer);

        } // constructor


        //---------------------------------------------------------------------------------------
        public ObjectsPool(int maxObjects, ICreator creator, IAllocator allocator, IDisposer disposer)
		: this(DEFAULT_NAME, maxObjects, creator, allocator, disposer) {
			
        } // constructor


        //---------------------------------------------------------------------------------------
        protected ObjectsPool() : base() {
			
        } // constructor


		//---------------------------------------------------------------------------------------
		protected void _init(string name, int initialSize, ICreator   creator, IAllocator allocator, IDisposer disposer) {
			// The parameterless constructor leaves every field unset, so a subclass using it must
			// call this before any allocation or disposal, or the pool array is null.
			this.name      = name;
			this.creator   = creator;
			this.allocator = allocator;
			this.disposer  = disposer;

			// Every slot starts free with no object. With initialSize 0 and autoExpand on, the
			// first allocation finds nothing in either pass and grows the pool to one slot.
			pool           = new PoolEntry[initialSize];

			for (int i = 0;  i < initialSize;  i++)
				pool[i] = new PoolEntry();

		} // _init()


		//---------------------------------------------------------------------------------------
		public int getEmployedCount() {
			lock(mutex) {
				return nEmployed;
			}
			
		} // getEmployedCount()


		//---------------------------------------------------------------------------------------
		public bool isAutoExpand() {
			return autoExpand;
			
		} // isAutoExpand()


		//---------------------------------------------------------------------------------------
		public void setAutoExpand(bool autoExpand) {
			this.autoExpand = autoExpand;
			
		} // setAutoExpand()


		//---------------------------------------------------------------------------------------
		public object allocPooledObject(string allocator) {
			// The string is passed to creator.create only when the chosen slot has no object yet;
			// an object reused from an earlier allocation never sees it.
			lock(mutex) {
				object available;

				// First, a quick look for a free queue element
				int iLastIndex = lastIndex;
				// First pass runs from the cursor to the end. Example: four slots, cursor 2, slots
				// 2 and 3 busy and slot 0 free; this pass fails and leaves the cursor at 4.
				available = allocElement(pool.Length, allocator);
				if (available != null) return available;

				// If no luck at end of list, try from the beginning of the list
				if (lastIndex == pool.Length) lastIndex = 0;
				// Second pass: the cursor wraps to 0 and scans only up to where the first pass
				// began, so in the example it finds slot 0 and the cursor stays 0.
				available = allocElement(iLastIndex, allocator);
				if (available != null) return available;

				// Try expanding pool (if allowed)
				if (isAutoExpand()) {
					// The new slot is appended at the old length, so pointing the cursor there
					// makes the scan below look only at that slot.
					lastIndex = pool.Length;
					expandPool();
					return allocElement(pool.Length, allocator);
				}
			}
			
			// Reached only when both passes fail and auto-expansion is off.
			throw new IllegalStateException("Pool exhausted: " + name);

		} // allocPooledObject()


		//---------------------------------------------------------------------------------------
		public object allocPooledObject() {
			// Same search as the overload above, but new objects come from the creator's
			// parameterless create.
			lock(mutex) {
				object available;

				// First, a quick look for a free queue element
				int iLastIndex = lastIndex;
				available = allocElement(pool.Length);
				if (available != null) return available;

				// If no luck at end of list, try from the beginning of the list
				if (lastIndex == pool.Length) lastIndex = 0;
				available = allocElement(iLastIndex);
				if (available != null) return available;

				// Try expanding pool (if allowed)
				if (isAutoExpand()) {
					lastIndex = pool.Length;
					expandPool();
					return allocElement(pool.Length);
				}
			}

			throw new IllegalStateException("Pool exhausted: " + name);

		} // allocPooledObject()


		//---------------------------------------------------------------------------------------
		public void dispose(object obj) {
			lock(mutex) {
				// Disposal uses the same cursor and the same two passes, matching slots by
				// reference identity.
				int end = lastIndex;
				if (disposeElement(obj, pool.Length)) return;

				// When we start disposal, we are around the middle of the list, so need to wrap
				if (lastIndex == pool.Length) lastIndex = 0;
				if (disposeElement(obj, end))         return;

			}
			
			// Thrown when no slot holds this exact object.
			throw new IllegalStateException("Object not found in pool: " + name);
			
		} // dispose()


		//---------------------------------------------------------------------------------------
		private void expandPool() {
			// Grows by exactly one slot, copying the entry references so existing objects and
			// their busy flags carry over.
			PoolEntry[] tmp = new PoolEntry[pool.Length + 1];
			Array.Copy(pool, tmp, pool.Length);
			tmp[pool.Length] = new PoolEntry();
			pool = tmp;
			
		} // expandPool()


		//---------------------------------------------------------------------------------------
		private object allocElement(int length) {
			while(lastIndex < length) {
				if (pool[lastIndex].employed == 0) {
					pool[lastIndex].employed = 1;
					nEmployed++;

					object obj = pool[lastIndex].obj;

					// Creation happens once per slot; after that the slot's stored object is
					// handed out again.
					if (obj == null) pool[lastIndex].obj = obj = creator.create();

					if (allocator != null) allocator.allocate(obj);

					return obj;
				}

				lastIndex++;
			}
			
			return null;
						
		} // allocElement()

		//---------------------------------------------------------------------------------------
		private object allocElement(int length, string _allocator) {
			while(lastIndex < length) {
				if (pool[lastIndex].employed == 0) {
					pool[lastIndex].employed = 1;
					nEmployed++;
					
					object obj = pool[lastIndex].obj;
					
					if (obj == null) pool[lastIndex].obj = obj = creator.create(_allocator);
					
					if (allocator != null) allocator.allocate(obj);
					
					return obj;
				}
				
				lastIndex++;
			}
			
			return null;
			
		} // allocElement()

        //---------------------------------------------------------------------------------------
        private bool disposeElement(object obj, int length) {
			while (lastIndex < length) {
				if (pool[lastIndex].obj == obj) {
					// The disposer runs before the busy check, so it is also called on a repeated
					// disposal that then throws.
					if (disposer != null) disposer.dispose(obj);

					if (pool[lastIndex].employed != 1)
						throw new IllegalStateException("Duplicate disposal in pool: " + name);
					
					// The object stays in the slot, ready for a later allocation to reuse.
					pool[lastIndex].employed = 0;
					nEmployed--;
					
					return true;
				}
				
				lastIndex++;
			}
			
			return false;
			
		} // disposeElement()


	} // ObjectsPool

} // ni.algo.cache
