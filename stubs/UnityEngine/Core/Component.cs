// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, with lookups through its GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject myGameObject;

        public GameObject gameObject { get { return myGameObject; } }

        public Transform transform { get { return myGameObject != null ? myGameObject.transform : null; } }

        public override string name
        {
            get { return myGameObject != null ? myGameObject.name : ""; }
            set { if (myGameObject != null) myGameObject.name = value; }
        }

        public string tag
        {
            get { return myGameObject != null ? myGameObject.tag : "Untagged"; }
            set { if (myGameObject != null) myGameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return myGameObject != null && myGameObject.CompareTag(tag); }

        public T GetComponent<T>() { return myGameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return myGameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool myEnabled = true;

        public bool enabled
        {
            get { return myEnabled; }
            set
            {
                if (myEnabled == value) return;
                myEnabled = value;
                StandInRuntime.onBehaviourEnabledChanged(this);
            }
        }

        internal bool enabledRaw { get { return myEnabled; } set { myEnabled = value; } }

        public bool isActiveAndEnabled
        {
            get { return myEnabled && !myDestroyed && myGameObject != null && myGameObject.activeInHierarchy; }
        }
    }
}
