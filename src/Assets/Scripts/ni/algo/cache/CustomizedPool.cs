/*
 * Keeps one object pool per type and hands instances out of, or takes them back into, the matching
 * pool. Types are registered with caller-supplied hooks or with a landing controller that builds
 * inactive BaseObjects parked under Core.getParkingPlace(). A type never registered gets a pool on
 * its first alloc, built with Activator. Objects handled by a landing controller sit in a static
 * set from allocate until dispose, and returnAllocatedUnits walks that set to send each one back
 * by its runtime type.
 */
using System;
using System.Collections.Generic;

using ni.game.based;
using ni.utils;

namespace ni.algo.cache {
	
	//---------------------------------------------------------------------------------------
    public class CustomizedPool {
		//---------------------------------------------------------------------------------------
		private Dictionary<Type, ObjectsPool> myPools = new Dictionary<Type, ObjectsPool>();

		/// <summary>
		/// Static, so it is shared by every CustomizedPool instance and every landing controller,
		/// not kept per pool.
		/// </summary>
		private static HashSet<object> myAllocated = new HashSet<object>();


        //---------------------------------------------------------------------------------------
        public CustomizedPool() {
			
        } // constructor


		//---------------------------------------------------------------------------------------
		public void registerType<TObject>(Type type, int initialSize, bool preCreateObjects = false, ICreator creator = null, IAllocator allocator = null, IDisposer disposer = null) {
			// preCreate runs before the pool is stored. Dictionary.Add throws ArgumentException
			// for a type already present, so each type can be registered once per instance.
			ObjectsPool pool = new ObjectsPool(initialSize, creator, allocator, disposer);
			if (preCreateObjects) preCreate(pool, initialSize);

			myPools.Add(type, pool);

		} // registerType()

        //---------------------------------------------------------------------------------------
        public void registerLandingBaseObject(Type type, int initialSize, bool preCreateObjects = false) {
			BaseObjectLandingController landingController = new BaseObjectLandingController(type);
			// The same controller serves as creator, allocator and disposer, so create, allocate
			// and dispose all act on the one configured type.
			ObjectsPool                      pool         = new ObjectsPool(initialSize, landingController, landingController, landingController);
			if (preCreateObjects) preCreate(pool, initialSize);

			myPools.Add(type, pool);

		} // registerLandingBaseObject()

        //---------------------------------------------------------------------------------------
        public void registerLandingBaseObject<TObject>(int initialSize, bool preCreateObjects = false) where TObject : BaseObject {
			// The key is the compile-time TObject, so dispose finds this pool only for objects
			// whose runtime type is exactly TObject.
			registerLandingBaseObject(typeof(TObject), initialSize, preCreateObjects);

		} // registerLandingBaseObject()

		//---------------------------------------------------------------------------------------
		// all objects are allocated before any is disposed: a disposed slot is the next one allocated
		private static void preCreate(ObjectsPool pool, int count) {
			List<object> preCreated = new List<object>();
			for (int i = 0; i < count; i++) preCreated.Add(pool.allocPooledObject());
			for (int i = 0; i < preCreated.Count; i++) pool.dispose(preCreated[i]);

		} // preCreate()

		//---------------------------------------------------------------------------------------
		public TObject alloc<TObject>() {
			Type        type = typeof(TObject);
			ObjectsPool pool;
			// A missing type gets a pool of initial size 8 with no allocator or disposer, so its
			// objects never enter myAllocated.
			myPools.TryGetValue(type, out pool);
			if (pool == null) {
				pool = new ObjectsPool(8, new CommonCreator(type), null, null);
				myPools.Add(type, pool);

			}

			return (TObject)pool.allocPooledObject();

		} // alloc()


		//---------------------------------------------------------------------------------------
		public void dispose(object obj) {
			// The lookup uses the runtime type, not a declared base type; an unregistered,
			// never-allocated type throws KeyNotFoundException.
			myPools[obj.GetType()].dispose(obj);

		} // dispose()


		//---------------------------------------------------------------------------------------
		public void returnAllocatedUnits() {
			// Iterates over a copy because each dispose removes the object from myAllocated, and
			// changing a HashSet while enumerating it throws. Each object's type must have a pool
			// in this instance.
			List<object> list = new List<object>(myAllocated);
			for (int i = 0; i < list.Count; i++) {
				dispose(list[i]);

			}

		} // returnAllocatedUnits()


		//---------------------------------------------------------------------------------------
		//  BaseObjectLandingController
		//
		//---------------------------------------------------------------------------------------
		class BaseObjectLandingController : ICreator, IAllocator, IDisposer {
			//---------------------------------------------------------------------------------------
			private Type myType;


			public BaseObjectLandingController(Type type) {
				myType = type;

			}
			
			/// <summary>
			/// The allocator name is ignored; both overloads build the same inactive, parked
			/// object.
			/// </summary>
			public object create(string allocator) {
				BaseObject obj = BaseObject.createObject<BaseObject>(myType, true);
				obj.setActive(false);
				obj.transform.parent = Core.getParkingPlace();
				return obj;
			}

			public object create() {
				BaseObject obj = BaseObject.createObject<BaseObject>(myType, true);
				obj.setActive(false);
				obj.transform.parent = Core.getParkingPlace();
				return obj;
			}

			public string getAllocatorName() {
				return string.Empty;
			}

			public void allocate(object element) {
				BaseObject obj = (BaseObject)element;
				obj.reset();
				// Tracked here and untracked in dispose, which lets returnAllocatedUnits reclaim
				// whatever is still out.
				myAllocated.Add(obj);
			}

			public void dispose(object obj) {
				BaseObject bo = (BaseObject)obj;
				bo.reset();
				bo.gameObject.SetActive(false);
				myAllocated.Remove(obj);
				// Reset and deactivation come before reparenting, so a returned object is inert by
				// the time it is parked.
				bo.transform.parent = Core.getParkingPlace();
			}
		} // BaseObjectLandingController


		//---------------------------------------------------------------------------------------
		//  CommonCreator
		//
		//---------------------------------------------------------------------------------------
		class CommonCreator : ICreator {
			//---------------------------------------------------------------------------------------
			private Type myType;


			public CommonCreator(Type type) {
				myType = type;
			}

			public object create(string allocator) {
				// Activator.CreateInstance(Type) needs a public parameterless constructor and
				// throws MissingMethodException without one.
				return Activator.CreateInstance(myType);
			}

			public object create() {
				return Activator.CreateInstance(myType);
			}

			public string getAllocatorName() {
				return string.Empty;
			}

		} // CommonCreator

    } // CustomizedPool

} // ni.algo.cache
