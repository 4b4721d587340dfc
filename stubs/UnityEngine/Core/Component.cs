// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, with lookups through its GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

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
        public Component GetComponent(Type type) { return myGameObject.GetComponent(type); }
        public Component GetComponent(string type) { return myGameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return myGameObject.TryGetComponent<T>(out component); }
        public T[] GetComponents<T>() { return myGameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { myGameObject.GetComponents<T>(results); }
        public Component[] GetComponents(Type type) { return myGameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return myGameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return myGameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return myGameObject.GetComponentInChildren(type); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return myGameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return myGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return myGameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { myGameObject.GetComponentsInChildren<T>(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { myGameObject.GetComponentsInChildren<T>(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type) { return myGameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return myGameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return myGameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return myGameObject.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>() { return myGameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return myGameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { myGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { myGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { myGameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { myGameObject.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { myGameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { myGameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { myGameObject.BroadcastMessage(methodName, parameter, options); }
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
