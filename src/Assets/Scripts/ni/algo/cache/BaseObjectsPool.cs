using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ni.game.based;

namespace ni.algo.cache {
	//POOL OBJECTS by mixing of needed and allocated objects from the pool
	public class BaseObjectsPool<TObject> where TObject : BaseObject {
		private Transform myLandingPlace;
		
		//push will add objects to the end, pop get top
		private Stack<TObject> myObjects = new Stack<TObject>();
		
		//hash - objects allocated from the pool - not ready to give
		private HashSet<TObject> myAllocated = new HashSet<TObject>();
		
		//as we cannot distinguish releasable/reusable/restorable clear when objs should be cleared - to allow
		//them to be readable after destroy - keep that task on external code
		public BaseObjectsPool() {}

		public void setLandingPlace(Transform landingPlace) {
			myLandingPlace = landingPlace;
		}
		
		//create intiial count of object - uses when user send info about objects, that will be used
		public void create(int count) {
			for (int i = 0; i < count; i++) {
				TObject obj = BaseObject.createObject<TObject>(null, true);
				obj.setActive(false);
				obj.transform.parent = myLandingPlace;
				myObjects.Push(obj);
			}
		}
		
		public List<TObject> getAllocatedbjects() {
			return new List<TObject>(myAllocated);
		}

		///Get object from the pool - if no objects to allocate - create new
		public TObject getObject() {
			if (myObjects.Count > 0) {
				TObject allocated = myObjects.Pop();
				allocated.reset();
				myAllocated.Add(allocated);
				return allocated;
			}
			TObject allocatedNew = BaseObject.createObject<TObject>(null, true);
			myAllocated.Add(allocatedNew);
			return allocatedNew;
		}

		///Return object back to the pool
		public void returnObject(TObject obj) {
			obj.reset();
			obj.gameObject.SetActive(false);
			myAllocated.Remove(obj);
			obj.transform.parent = myLandingPlace;
			myObjects.Push(obj);
		}
		
		//release allocated objects so they can be reused
		public void returnAllocated() {
			foreach (var allocatedObj in myAllocated) {
				allocatedObj.reset();
				allocatedObj.gameObject.SetActive(false);
				allocatedObj.transform.parent = myLandingPlace;
				myObjects.Push(allocatedObj);
			}
			myAllocated.Clear();
		}
		
		//release objects and clear myObjects list to destroy all
		public void destroyAll() {
			//could be destroyed if destroyAll in OnDestroy(EVE for example) - CAREFUL if some later ref to
			//that object and destroyAll was called - our TObject may be marked as Null, but isn't - in this case
			//some code may call with the exception ref to the abject member - that object destroyed!
			while (myObjects.Count > 0) {
				var obj0 = myObjects.Pop();
				if (obj0 != null) {
					obj0.destroy();
				}
			}
				
			myObjects.Clear();
		}
		
		public int getCount() {
			return myObjects.Count;
		}
	}
}
