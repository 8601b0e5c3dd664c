// Part of the Unity engine stand-in: MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Coroutines.Start(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        readonly float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // This reads the simulated frame clock, so the wait ends on a whole 1/30 s frame
                // rather than after wall-clock time as in Unity.
                if (until < 0) until = Time.realtimeSinceStartupAsDouble + waitTime;
                if (Time.realtimeSinceStartupAsDouble < until) return true;
                until = -1;
                return false;
            }
        }
    }

    /// <summary>A running operation; a coroutine that yields it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone => done;
        /// <summary>
        /// Jumps from 0 to 1 when done, where Unity reports progress in between.
        /// </summary>
        public float progress => done ? 1f : 0f;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;      // earliest frame to resume in (normal phase)
        internal bool endOfFrame;      // waits for the end-of-frame phase of resumeFrame
        internal double resumeTime;    // scaled time for WaitForSeconds
        internal object waitingFor;    // Coroutine or AsyncOperation
        internal Coroutine() { }
    }

    /// <summary>The coroutine scheduler: resumes after Update (or at the end of the frame) as the engine does.</summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static void Clear() => all.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in all) if (!c.done && ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
        }

        internal static void StopOwnedBy(GameObject go)
        {
            foreach (Coroutine c in all) if (!c.done && ReferenceEquals(c.owner.gameObject, go)) c.done = true;
        }

        /// <summary>Resumes the coroutines due in this phase (endOfFrame: the WaitForEndOfFrame ones).</summary>
        internal static void Run(bool endOfFramePhase)
        {
            all.RemoveAll(c => c.done);
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFramePhase || Time.frameCount < c.resumeFrame) continue;
                if (!endOfFramePhase)
                {
                    if (c.resumeTime > Time.timeAsDouble) continue;
                    if (c.waitingFor is Coroutine w && !w.done) continue;
                    if (c.waitingFor is AsyncOperation op && !Engine.Check(() => op.isDone)) continue;
                }
                Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            c.waitingFor = null;
            c.resumeTime = 0;
            c.endOfFrame = false;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved = false;
                if (!Engine.Guard(() => { moved = top.MoveNext(); }, c.owner)) { c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    // a coroutine yielding this one goes on at once, as in the engine
                    foreach (Coroutine w in all.ToArray()) if (!w.done && w.waitingFor == c) Step(w);
                    return;
                }
                object y = top.Current;
                c.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds ws:
                        c.resumeTime = Time.timeAsDouble + ws.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.endOfFrame = true;
                        if (Engine.InFrame && !Engine.PastEndOfFrame) c.resumeFrame = Time.frameCount;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        c.waitingFor = other;
                        return;
                    case AsyncOperation op:
                        c.waitingFor = op;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }
}
