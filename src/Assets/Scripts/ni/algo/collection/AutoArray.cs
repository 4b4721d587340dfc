/*
 * Holds items in a backing array with a separate count of used slots, and grows the array by about
 * half when it fills. Removal keeps the array compact by moving the last item into the gap, and
 * insert moves the displaced item to the end, so item order is not kept. Reads through get and the
 * indexer are bounded by capacity rather than size. set can push the size past the current end,
 * leaving any skipped slots at their default value.
 */
using System;
using System.Collections.Generic;

namespace ni.algo.collection {
	
	//---------------------------------------------------------------------------------------
	//*
	// o Replacement for ArrayList nowadays
	//*/
	public class AutoArray<ItemType> : IAutoArrayRO<ItemType> {
		//---------------------------------------------------------------------------------------
		private ItemType[] myData;
		/// <summary>
		/// Count of used slots; items live at indices 0 to mySize-1, and slots past it hold default
		/// values.
		/// </summary>
		private int        mySize;
		
		
		//---------------------------------------------------------------------------------------
		public AutoArray(int capacity = 8) {
			myData = new ItemType[capacity];
			
		} // constructor


		//---------------------------------------------------------------------------------------
		public void sort(IComparer<ItemType> comparer) {
			// Sorts only the used range, leaving the default-filled tail in place.
			Array.Sort(myData, 0, mySize, comparer);

		} // sort()


		//---------------------------------------------------------------------------------------
		public ItemType[] getData() {
			// Returns the backing array itself, including unused slots past size, so changes made
			// through it show up in this collection.
			return myData;
			
		} // getData()


		//---------------------------------------------------------------------------------------
		protected void setData(ItemType[] newData) {
			// Adopts the given array without copying it and treats every element as used.
			myData = newData;
			mySize = newData.Length;
		}

		//---------------------------------------------------------------------------------------
		public virtual ItemType removeByIndex(int index) {
			ItemType item = myData[index];

			// The last item fills the gap and the old last slot is cleared; for [a, b, c, d],
			// removing index 1 gives [a, d, c].
			myData[index] = myData[--mySize];
		    myData[mySize] = default(ItemType);

			return item;
		} // removeByIndex()


		//---------------------------------------------------------------------------------------
		public virtual bool removeByValue(ItemType item) {
			for (int i = 0; i < mySize; i++) {
				ItemType itemFromData = myData[i];

				// Equals is called on item, so a null reference-type item throws; only the first
				// match is removed, by the same swap as removeByIndex.
				if (item.Equals(itemFromData)) {
					myData[i] = myData[--mySize];
		            myData[mySize] = default(ItemType);

					return true;
				}
			}

			return false;
		} // removeByValue()


		//---------------------------------------------------------------------------------------
		public bool contains(ItemType item) {
			for (int i = 0;  mySize > i;  i++) {
				if (item.Equals(myData[i])) return true;
			}
			
			return false;
		}


		//---------------------------------------------------------------------------------------
		public int indexOf(ItemType item) {
			for (int i = 0;  mySize > i;  i++) {
				if (item.Equals(myData[i])) return i;
			}
			
			return -1;
		}

		//---------------------------------------------------------------------------------------
		public ItemType get(int index) {
			// The bound is capacity, not size: an index between size and capacity returns whatever
			// that slot holds, usually a default value, and a negative index throws.
			if (index >= myData.Length) return default(ItemType);
			return myData[index];
		}


		//---------------------------------------------------------------------------------------
		public int size() {
			return mySize;

		} // size()


		//---------------------------------------------------------------------------------------
		public int getCapacity() {
			return myData.Length;
			
		} // getCapacity()


		//---------------------------------------------------------------------------------------
		public bool isIndexWithinBounds(int index) {
			// Checks against capacity with no lower bound, matching the guard in get.
			return index < getCapacity();
			
		} // isIndexWithinBounds()


		//---------------------------------------------------------------------------------------
		public bool isEmpty() {
			return mySize == 0;
			
		} // isEmpty()


		//---------------------------------------------------------------------------------------
		public ItemType this[int index] {
			get {
				if (index >= myData.Length) return default(ItemType);
				return myData[index];
			}
			set {
				set(index, value);
			}
		}


		//---------------------------------------------------------------------------------------
		public virtual void insert(int index, ItemType item) {
			if (mySize == myData.Length) grow();

			// The item at index moves to the end and the new item takes its place; for [a, b, c],
			// insert(1, x) gives [a, x, c, b].
			myData[mySize++] = myData[index];
			myData[index]    = item;
		} // insert()


		//---------------------------------------------------------------------------------------
		public void add(ItemType item) {
			if (mySize == myData.Length) grow();
			
			myData[mySize++] = item;
		} // add()
		

		//---------------------------------------------------------------------------------------
		public virtual void set(int index, ItemType item) {
			if (index >= myData.Length) {
				// An index past capacity doubles the index to get the new capacity, so setting
				// index 10 on an 8-slot array gives 20 slots. Slots skipped on the way to index
				// stay at their default value and count toward size.
				grow (index << 1);
				mySize = (index + 1);
			} else if (mySize <= index) {
				mySize = (index + 1);
			}
			
			myData[index] = item;
		} // set()


		//---------------------------------------------------------------------------------------
		public virtual void clear() {
			// Clears the used slots so the array no longer holds references to removed items.
			for (int i = 0; i < mySize; i++) myData[i] = default(ItemType);
			mySize = 0;
		} // clear()


		//---------------------------------------------------------------------------------------
		public List<ItemType> loadToList(List<ItemType> list) {
			for (int i = 0; i < mySize; i++) {
				list.Add(myData[i]);
			}

			return list;
		} // loadToList()

        //---------------------------------------------------------------------------------------
        private void grow() {
			int oldCapacity = myData.Length;
			//grow size by 1.5x + 1
			int newCapacity = (oldCapacity * 3)/2 + 1;
			// Grows to 1.5 times plus one: 8 slots become 13, and an empty array becomes 1.
			grow (newCapacity);
		} // grow()
		
		
		//---------------------------------------------------------------------------------------
		private void grow(int newCapacity) {
			ItemType[] oldData = myData;
			myData = new ItemType [newCapacity];
			// Copies the whole old array, so the new capacity must be at least the old one.
			Array.Copy(oldData, 0, myData, 0, oldData.Length);
			
		} // grow()

		
	} // AutoArray
	
} // ni.algo.collection
