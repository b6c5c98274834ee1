// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with run-time listeners that Invoke really calls
// (there are no persistent, editor-made listeners here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Each event keeps its listeners in a list that is recreated when found null, as after
    /// deserialization. Invoke calls a copy taken when it starts, so a listener added or removed
    /// during a call counts from the next Invoke.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { Listeners.Clear(); }

        private List<Delegate> Listeners { get { return listeners ?? (listeners = new List<Delegate>()); } }

        protected void AddDelegate(Delegate call)
        {
            if (call != null) Listeners.Add(call);
        }

        protected void RemoveDelegate(Delegate call)
        {
            Listeners.RemoveAll(d => Equals(d, call));
        }

        protected Delegate[] Snapshot() { return Listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
