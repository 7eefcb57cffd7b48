// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and the persistent calls a prefab's
// data sets (`calls`: the target object, the method, its argument), invoked first as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call set in the inspector: the method on the target's script that has it (else on the GameObject), with its argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        public float floatArgument;
        public int intArgument;
        public string stringArgument;
        public bool boolArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        protected void InvokePersistent()
        {
            foreach (PersistentCall c in calls.ToArray())
                if (c.target != null) Engine.CallNamed(c.target, c.method, c.floatArgument, c.intArgument, c.stringArgument, c.boolArgument, null, false);
        }
        private readonly List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() => listeners.Clear();
        // A snapshot, so listeners added or removed while invoking take effect on the next Invoke, as in Unity.
        protected Delegate[] Snapshot() => listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { InvokePersistent(); foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
