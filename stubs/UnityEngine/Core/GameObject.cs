// Stand-in for Unity's UnityEngine.GameObject: components, active flags, tags, layers, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> myComponents = new List<Component>();
        internal Transform myTransform;
        private bool myActiveSelf = true;
        private string myTag = "Untagged";
        /// <summary>True once the object has been active in the hierarchy (its behaviours got Awake).</summary>
        /// <summary>The scene a root object belongs to (children belong to their root's scene); -1 is DontDestroyOnLoad.</summary>
        internal int mySceneHandle = SceneManagement.SceneManager.activeHandle;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = false;
            if (components != null)
                foreach (Type t in components) if (t != null && typeof(RectTransform).IsAssignableFrom(t)) rect = true;
            myTransform = rect ? new RectTransform() : new Transform();
            myTransform.myGameObject = this;
            myComponents.Add(myTransform);
            StandInRuntime.registerGameObject(this);
            if (components != null)
                foreach (Type t in components)
                    if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return myTransform; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public string tag
        {
            get { return myTag; }
            set { myTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return myTag == tag; }

        public bool activeSelf { get { return myActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (myDestroyed) return false;
                Transform t = myTransform;
                while (t != null)
                {
                    if (!t.myGameObject.myActiveSelf) return false;
                    t = t.parent;
                }
                return true;
            }
        }

        internal bool activeSelfRaw { get { return myActiveSelf; } set { myActiveSelf = value; } }

        public void SetActive(bool value)
        {
            if (myActiveSelf == value) return;
            bool wasActive = activeInHierarchy;
            myActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) StandInRuntime.onHierarchyActiveChanged(this, isActive);
        }

        internal int sceneHandle { get { return myTransform.root.myGameObject.mySceneHandle; } }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return StandInRuntime.addComponent(this, componentType);
        }

        private static bool matches(Component c, Type type)
        {
            return c != null && !c.myDestroyed && type.IsInstanceOfType(c);
        }

        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in myComponents) if (matches(c, type)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in myComponents) if (matches(c, typeof(T))) results.Add((T)(object)c);
        }

        private void collectInChildren(Type type, bool includeInactive, List<Component> into)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in myComponents) if (matches(c, type)) into.Add(c);
            foreach (Transform child in myTransform.myChildren) child.myGameObject.collectInChildren(type, includeInactive, into);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> list = new List<Component>();
            collectInChildren(typeof(T), includeInactive, list);
            foreach (Component c in list) results.Add((T)(object)c);
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            return StandInRuntime.findGameObject(name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted here, and one that matches no object gives null; Unity
            // throws UnityException when the tag is not defined.
            foreach (GameObject go in StandInRuntime.liveGameObjects())
                if (go.activeInHierarchy && go.myTag == tag) return go;
            return null;
        }
    }
}
