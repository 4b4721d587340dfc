// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine and the wait instructions, run by StandInRuntime.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { None, NextFrame, Time, EndOfFrame, FixedUpdate, Coroutine }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal WaitKind waitKind;
        internal Coroutine waitingOn;
        internal float resumeTime;
        internal int yieldFrame;
        internal string methodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float myWaitUntil = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (myWaitUntil < 0f) myWaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < myWaitUntil;
                if (!wait) myWaitUntil = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> myPredicate;

        public WaitUntil(Func<bool> predicate) { myPredicate = predicate; }

        public override bool keepWaiting { get { return !myPredicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> myPredicate;

        public WaitWhile(Func<bool> predicate) { myPredicate = predicate; }

        public override bool keepWaiting { get { return myPredicate(); } }
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in: every operation completes at once, so isDone is true when it is returned.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> myCompleted;

        public bool isDone { get { return true; } }

        public float progress { get { return 1f; } }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { myCompleted += value; if (value != null) value(this); }
            remove { myCompleted -= value; }
        }
    }
}
