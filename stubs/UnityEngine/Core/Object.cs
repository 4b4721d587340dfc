// Stand-in for Unity's UnityEngine.Object: names, instance ids, Instantiate, Destroy, and the "destroyed is null" equality.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int ourNextInstanceId = 1;

        private string myName;
        private readonly int myInstanceId;
        internal bool myDestroyed;
        internal bool myDestroyPending;

        public Object()
        {
            // Ids count up from 1 for every object, including ones made at runtime, which Unity
            // gives negative ids.
            myInstanceId = ourNextInstanceId++;
            if (!(this is Component)) myName = "";
        }

        public virtual string name
        {
            // Reading or setting the name of a destroyed object still works here, while Unity
            // throws MissingReferenceException for it.
            get { return myName ?? ""; }
            set { myName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return myInstanceId; }

        public override int GetHashCode() { return myInstanceId; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.myDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.myDestroyed;
            if (aNull && bNull) return true;
            if (aNull || bNull) return false;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
        public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.myDestroyed; }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)StandInRuntime.instantiate(original);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            StandInRuntime.destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            StandInRuntime.destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            StandInRuntime.destroyImmediate(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
            if (ReferenceEquals(go, null) || go.myDestroyed) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.mySceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---- Find ----

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> all = StandInRuntime.findObjectsOfType(typeof(T), false);
            T[] result = new T[all.Count];
            for (int i = 0; i < all.Count; i++) result[i] = (T)all[i];
            return result;
        }
    }
}
