// Stand-in for Unity's UnityEngine.Events: runtime listeners are kept and invoked for real (in the order added); there are no persistent (inspector) listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }

    // Listeners are called on a snapshot, so a listener may add or remove listeners while the event runs.
    public abstract class StandInEventCore<TDelegate> : UnityEventBase where TDelegate : class
    {
        private readonly List<TDelegate> myListeners = new List<TDelegate>();

        protected void Add(TDelegate call)
        {
            if (call == null) throw new ArgumentNullException("call");
            myListeners.Add(call);
        }

        protected TDelegate[] Snapshot()
        {
            return myListeners.ToArray();
        }

        public override void RemoveAllListeners()
        {
            myListeners.Clear();
        }
    }

    public class UnityEvent : StandInEventCore<UnityAction>
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in Snapshot()) a();
        }
    }

    public class UnityEvent<T0> : StandInEventCore<UnityAction<T0>>
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Snapshot()) a(arg0);
        }
    }
}
