// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines, Invoke, print; its messages are called by StandInRuntime.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by StandInRuntime.
        internal bool stAwoken;
        internal bool stStarted;
        internal bool stStartPending;
        internal bool stEnabled;

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return StandInRuntime.startCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = StandInRuntime.findMethod(GetType(), methodName, value != null ? 1 : 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object result = method.Invoke(this, value != null ? new object[] { value } : new object[0]);
            IEnumerator routine = result as IEnumerator;
            if (routine == null) return null;
            Coroutine coroutine = StandInRuntime.startCoroutine(this, routine);
            if (coroutine != null) coroutine.methodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            StandInRuntime.stopCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            StandInRuntime.stopCoroutine(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            StandInRuntime.stopCoroutine(this, methodName);
        }

        public void StopAllCoroutines()
        {
            StandInRuntime.stopAllCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            StandInRuntime.invoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StandInRuntime.invoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            StandInRuntime.cancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            StandInRuntime.cancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return StandInRuntime.isInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return StandInRuntime.isInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
