// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine and the wait instructions, run by StandInRuntime.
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
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal WaitKind waitKind;
        internal Coroutine waitingOn;
        internal float resumeTime;
        internal int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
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
}

namespace UnityEngine
{
    /// <summary>Stand-in: every operation completes at once, so isDone is true when it is returned.</summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}
