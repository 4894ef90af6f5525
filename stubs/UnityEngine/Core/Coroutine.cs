// Stand-in for Unity's yield types: YieldInstruction, WaitForSeconds, Coroutine, CustomYieldInstruction (engine stand-in, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Yielded objects of this kind are waited on until keepWaiting turns false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float waitUntil;
        int resumeFrame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Ready => Time.frameCount >= resumeFrame && Time.time >= waitUntil && (waitFor == null || waitFor.done);

        internal void Advance()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        waitUntil = Time.time + w.seconds;
                        return;
                    case Coroutine c:
                        waitFor = c;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
            done = true;
        }
    }
}
