// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Coroutine, YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, CustomYieldInstruction). FrameDriver resumes the coroutines once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool enableCalled;
        [NonSerialized] internal bool started;

        /// <summary>Runs the first step at once, then one step whenever the yielded wait is over.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Run(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = FrameDriver.FindMethod(GetType(), methodName);
            return Run((IEnumerator)m.Invoke(this, null), methodName);
        }

        /// <summary>Stops the coroutines of this behaviour that were started by this method name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in FrameDriver.coroutines)
            {
                if (c.owner == this && c.methodName == methodName) c.done = true;
            }
        }

        internal Coroutine Run(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            FrameDriver.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                // The end time is set on the first check and never cleared, so a reused instance
                // stops waiting at once; Unity's WaitForSecondsRealtime sets it back to -1 when
                // the wait ends, so each yield of the same instance waits again.
                if (waitUntil < 0f) waitUntil = Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < waitUntil;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool done;
        readonly IEnumerator routine;
        readonly List<Coroutine> waiters = new List<Coroutine>();
        object waitingOn;
        float resumeAt;
        int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        // Runs until the next wait that is not over yet. A yielded coroutine or IEnumerator that has not
        // finished resumes this one when it ends.
        internal void Step()
        {
            while (!done)
            {
                steppedFrame = FrameDriver.thisFrame;
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    // An exception ends the coroutine and is only written to the console with
                    // Console.WriteLine; Unity also ends the coroutine, but reports the exception
                    // through its own log.
                    Console.WriteLine(e);
                    more = false;
                }
                if (!more)
                {
                    done = true;
                    foreach (Coroutine w in waiters) w.Step();
                    return;
                }
                waitingOn = routine.Current;
                switch (waitingOn)
                {
                    case WaitForSeconds w:
                        resumeAt = Time.time + w.seconds;
                        return;
                    case CustomYieldInstruction c:
                        if (c.keepWaiting) return;
                        continue;
                    case IEnumerator e:
                        var inner = new Coroutine(owner, e, null);
                        FrameDriver.coroutines.Add(inner);
                        waitingOn = inner;
                        inner.Step();
                        if (inner.done) continue;
                        inner.waiters.Add(this);
                        return;
                    case Coroutine child:
                        if (child.done) continue;
                        child.waiters.Add(this);
                        return;
                    default:
                        // Any other value waits one frame.
                        return;
                }
            }
        }

        internal bool Ready()
        {
            if (done || steppedFrame == FrameDriver.frame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine _: return false;
                default: return true;
            }
        }
    }
}
