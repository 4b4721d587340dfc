using System;
using System.Collections;
using System.Collections.Generic;

// Purposes:
// (1) BasicCollections prefers iteration, we want access to entries also
// (2) Trim from 3.3 -> 2.0 .NET compatibility

namespace ni.algo.collection {
	
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// NIHashSet is a Hash Table collection of keys.
	/// 
	/// Key is T.
	/// 
	/// Using efficient, compact Array + linked list style
	/// </summary>
	public class NIHashSet<T> : ICollection {
		//---------------------------------------------------------------------------------------
		protected internal Entry[] m_HashTable;
		protected internal int		m_iCount;
		protected internal int		m_iMaxCountBeforeResize;
		
		//---------------------------------------------------------------------------------------
		public NIHashSet() {
			Clear();			
		} // constructor
		
		//---------------------------------------------------------------------------------------
		public NIHashSet(int InitialSize) {
			m_iCount = 0;
			Resize(InitialSize);			
		} // constructor


		//---------------------------------------------------------------------------------------
		public bool Contains(T Key) {
			int iArrayIndex;
			return SearchCollisionList(Key, out iArrayIndex) != null;
			
		} // Contains
				
		//-----------------------------------------------------
		// ADD
		//-----------------------------------------------------
		public virtual void Add(T Key) {
			int iArrayIndex;
			Entry entry = SearchCollisionList(Key, out iArrayIndex);
			
			if (entry == null) {
				entry = new Entry(Key);
				entry.Next = m_HashTable[iArrayIndex];
				
				m_HashTable[iArrayIndex] = entry;
				
				if (++m_iCount > m_iMaxCountBeforeResize) {
					Resize(m_HashTable.Length+1);
				}
			}
		}	// Add
		
		
		//-----------------------------------------------------
		// Remove
		//		Deletes the entry whose key matches the passed-in key
		//		Updates List if first item needs removal
		//		Deletes link if removal is from within list
		//		Reduces size of hash table if count becomes zero
		//-----------------------------------------------------
		public void Remove(T Key) {
			int iArrayIndex = Key.GetHashCode() % m_HashTable.Length;
			if (iArrayIndex < 0)    iArrayIndex = -iArrayIndex;
			
			Entry pPrev = null;
			
			for (Entry pEntry = m_HashTable[iArrayIndex];  pEntry != null;  pEntry = pEntry.Next) {
				if (Key.Equals(pEntry.Key)) {
					if (pPrev != null) {
						pPrev.Next = pEntry.Next;
					} else {
						m_HashTable[iArrayIndex] = pEntry.Next;
					}
					
					if (--m_iCount == 0)    Resize(0);
					
					return;
				}
				
				pPrev = pEntry;
			} // for
			
		} // Remove
		
		
		//-----------------------------------------------------
		// Clear
		//		Empties the collection
		//-----------------------------------------------------
		public void Clear() {
			m_iCount      = 0;
			m_HashTable   = null;
			
			Resize(0);
		} // Clear
		
		
		//-----------------------------------------------------
		// Properties
		//-----------------------------------------------------
		public int Count {
			get{ return m_iCount; }
		}
		
		public bool IsSynchronized {
			get{ return false; }
		}
		
		public object SyncRoot {
			get{ return this; }
		}
		
		
		//-----------------------------------------------------
		// CopyTo
		//-----------------------------------------------------
		public void CopyTo(Array anArray, int index) {
			if (anArray == null)    throw new ArgumentNullException("HashMap.CopyTo()'s first parameter is null");
			
			if (index < 0 || index + m_iCount > anArray.Length) {
				throw new ArgumentOutOfRangeException("Array passed to HashMap.CopyTo() has invalid range");
			}
			
			foreach (Entry Entry in this) {
				anArray.SetValue(Entry, index++);
			}
		}	// CopyTo
		
		
		//-----------------------------------------------------
		// GetEnumerator
		//		Allows easy enumaeration
		//-----------------------------------------------------
		public virtual IEnumerator GetEnumerator() {
			return new HashSetEnumerator(m_HashTable, m_iCount);
		}	// GetEnumerator
		
		
		
		////////////////////////////////////////////////////////
		//
		//                    Protected
		//
		////////////////////////////////////////////////////////
		//-----------------------------------------------------
		// Resize
		//		The part that makes this class a little different
		//		Uses HashTableParams with table size arrays
		//-----------------------------------------------------
		protected internal void Resize(int iDesiredSize) {
			// Get new array size
			int iArraySizeIndex = 0;
			while (iDesiredSize > HashTableParams.TableSizes[iArraySizeIndex])		++iArraySizeIndex;
			int iArraySize = HashTableParams.TableSizes[iArraySizeIndex];
			
			// Calculate when I need to resize next
			m_iMaxCountBeforeResize = (HashTableParams.MaxMeanValuesPerIndex * iArraySize) + 8;
			
			// If no elements in table, NOP
			if (0 == m_iCount) {
				// No need to create array if existing array is appropriate
				if (null != m_HashTable && iArraySize == m_HashTable.Length)    return;
				
				// New array		    
				m_HashTable = new Entry[iArraySize];
			} else {
				// Create an array of existing Entry objects in the old table
				Entry[] ppEntries = new Entry[m_iCount];
				
				// Put everything into array
				CopyTo(ppEntries, 0);
				
				// Create table with new array size
				m_HashTable = new Entry[iArraySize];
				
				// Iterate through the entries and assign each to proper place in the new table
				int iArrayIndex;
				for (iArrayIndex = 0;  iArrayIndex < m_iCount;  ++iArrayIndex) {
					Entry entry = ppEntries[iArrayIndex];
					
					int iTableIndex = entry.Key.GetHashCode() % iArraySize;
					if (iTableIndex < 0)    iTableIndex = -iTableIndex;
					
					// Note: the entry being moved may be the head of an existing list
					entry.Next = m_HashTable[iTableIndex];
					
					// Place entry at head of list
					m_HashTable[iTableIndex] = entry;
				}
				
				m_iCount = iArrayIndex;
			}
		} // Resize
		
		
		//-----------------------------------------------------
		// SearchCollisionList
		//-----------------------------------------------------
		protected internal Entry SearchCollisionList(object Key, out int arrayIndex) {
			arrayIndex = Key.GetHashCode() % m_HashTable.Length;
			if (arrayIndex < 0)    arrayIndex = -arrayIndex;
			
			Entry entry = m_HashTable[arrayIndex];
			while (entry != null) {
				if (Key.Equals(entry.Key))	break;
				entry = entry.Next;
			}
			
			return entry;
		} // SearchCollisionList
		
		//---------------------------------------------------------------------------------------
		public class Entry {
			//-----------------------------------------------------
			// data
			//-----------------------------------------------------
			public T     Key;
			public Entry Next;	// in case of collisions, simple linked list
			
			//-----------------------------------------------------
			// constructors
			//-----------------------------------------------------
			public Entry(Entry Next) {
				this.Next = Next;
			}
			
			public Entry(T Key) {
				this.Key = Key;	
			}
		} // Entry
		
		
		//-------------------------------------------------------
		// HashSetEnumerator
		//
		//		Another enumerator to allow Hash Table enumerating
		//-------------------------------------------------------
		protected internal class HashSetEnumerator : IEnumerator {
			//-----------------------------------------------------
			// data
			//-----------------------------------------------------
			private Entry[] m_HashTable;
			private int     m_iCount, m_iReturned, m_iCurrentIndex;
			private Entry   m_Current;
			
			//-----------------------------------------------------
			// Constructor(Hashtable data, current count)
			//-----------------------------------------------------
			public HashSetEnumerator(Entry[] HashTable, int iCount) {
				m_HashTable = HashTable;
				m_iCount    = iCount;
				
				Reset();
			} // constructor
			
			
			//-----------------------------------------------------
			// Properties
			//-----------------------------------------------------
			public Object Current {
				get { return m_Current; }
			} // Current
			
			//-----------------------------------------------------
			// MoveNext
			//-----------------------------------------------------
			public virtual bool MoveNext() {
				if (m_iReturned == m_iCount)    return false;
				
				// First, get the next entry in the current list
				m_Current = m_Current.Next;
				
				// If no next entry, go to the next list and get its first entry
				while (m_Current == null)    m_Current = m_HashTable[++m_iCurrentIndex];
				
				++m_iReturned;
				return true;
			} // MoveNext
			
			//-----------------------------------------------------
			// Reset
			//-----------------------------------------------------
			public void Reset() {
				m_iReturned     = 0;
				m_iCurrentIndex = 0;
				
				m_Current = new Entry(m_HashTable[0]);  // We need to get the first item ready
			} // Reset
		} // HashSetEnumerator
	} // class NIHashSet
	
} // ni.algo.collection
