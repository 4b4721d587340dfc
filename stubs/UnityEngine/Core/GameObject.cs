// Stand-in for Unity's UnityEngine.GameObject: components, active flags, tags, layers, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> myComponents = new List<Component>();
        internal Transform myTransform;
        private bool myActiveSelf = true;
        private string myTag = "Untagged";
        /// <summary>True once the object has been active in the hierarchy (its behaviours got Awake).</summary>
        internal bool myActivatedOnce;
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

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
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

        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(sceneHandle); } }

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

        public Component GetComponent(string type)
        {
            foreach (Component c in myComponents)
            {
                if (c == null || c.myDestroyed) continue;
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type || t.FullName == type) return c;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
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

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in myComponents) if (matches(c, type)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component c = GetComponentInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component own = GetComponent(type);
            if (own != null) return own;
            foreach (Transform child in myTransform.myChildren)
            {
                Component c = child.myGameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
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

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> list = new List<Component>();
            collectInChildren(typeof(T), includeInactive, list);
            foreach (Component c in list) results.Add((T)(object)c);
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            collectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            Component c = GetComponentInParent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = myTransform; t != null; t = t.parent)
            {
                if (!t.myGameObject.activeInHierarchy) continue;
                Component c = t.myGameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = myTransform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.myGameObject.activeInHierarchy) continue;
                foreach (Component c in t.myGameObject.myComponents) if (matches(c, typeof(T))) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in myComponents.ToArray())
            {
                if (!(c is MonoBehaviour) || c.myDestroyed) continue;
                if (StandInRuntime.sendMessage((MonoBehaviour)c, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = myTransform; t != null; t = t.parent)
                t.myGameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in myTransform.myChildren.ToArray())
                child.myGameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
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
            foreach (GameObject go in StandInRuntime.liveGameObjects())
                if (go.activeInHierarchy && go.myTag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in StandInRuntime.liveGameObjects())
                if (go.activeInHierarchy && go.myTag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
