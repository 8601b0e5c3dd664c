// Part of the Unity engine stand-in: UnityEngine.Events (UnityAction delegates and UnityEvent with runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are kept in order; Invoke calls a snapshot, so listeners added or removed
    // while invoking take effect on the next Invoke (as the engine does). Runtime listeners
    // are not serialized, so a copy made by Instantiate starts without them (as in the engine).
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;

        List<Delegate> List { get { return calls ?? (calls = new List<Delegate>()); } }

        protected void AddCall(Delegate call)
        {
            if (call != null) List.Add(call);
        }

        protected Delegate[] Calls() { return List.ToArray(); }

        public void RemoveAllListeners() { List.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke()
        {
            foreach (var c in Calls()) ((UnityAction)c)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (var c in Calls()) ((UnityAction<T0>)c)(arg0);
        }
    }
}
