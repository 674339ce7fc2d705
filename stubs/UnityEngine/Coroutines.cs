// Stands in for Unity's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil, AsyncOperation).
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

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    // Waited on as a nested routine: each frame until keepWaiting is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    // Unscaled time; the wait starts when it is first yielded.
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float time;
        double until = -1;

        public WaitForSecondsRealtime(float time) { this.time = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                    until = Time.unscaledNow + time;
                return Time.unscaledNow + EngineHost.Epsilon < until;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        int frame;
        double until;

        internal Coroutine() { }

        // Whether what the routine waits on is over, in the coroutine pass after Update (eof false) or at the frame's end.
        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
                return endOfFrame && Time.frameCount >= frame;
            if (endOfFrame)
                return false;
            if (wait is AsyncOperation)
                return ((AsyncOperation)wait).isDone;
            if (wait is Coroutine)
                return ((Coroutine)wait).done;
            return Time.frameCount > frame && Time.now + EngineHost.Epsilon >= until;
        }

        // Runs the routine (and the routines it yields) to its next wait, or to its end.
        internal void Advance()
        {
            try
            {
                while (!done)
                {
                    if (!stack.Peek().MoveNext())
                    {
                        stack.Pop();
                        done |= stack.Count == 0;
                        continue;
                    }
                    object yielded = stack.Peek().Current;
                    if (done)
                        return;
                    if (yielded is IEnumerator)
                    {
                        stack.Push((IEnumerator)yielded);
                        continue;
                    }
                    wait = yielded;
                    frame = yielded is WaitForEndOfFrame && EngineHost.endOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    until = yielded is WaitForSeconds ? Time.now + ((WaitForSeconds)yielded).seconds : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
            // Routines that yielded this one go on at once, as in Unity.
            foreach (Coroutine waiting in EngineHost.routines.ToArray())
                if (!waiting.done && waiting.wait == this)
                    waiting.Advance();
        }
    }
}
