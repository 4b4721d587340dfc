// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines; its messages are called by StandInRuntime.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by StandInRuntime.
        internal bool stAwoken;
        internal bool stStarted;
        internal bool stStartPending;
        internal bool stEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return StandInRuntime.startCoroutine(this, routine);
        }
    }
}
