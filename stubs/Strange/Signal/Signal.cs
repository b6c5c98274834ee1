// Stands in for StrangeIoC's strange.extensions.signal.impl signals (Signal, Signal<T>, Signal<T,U>):
// listeners added as method groups or lambdas, once-listeners, and Dispatch, which the signal command
// binder also listens to.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    /// <summary>The listener list shared by every arity. Listeners run in the order they were added.</summary>
    public abstract class BaseSignal
    {
        private readonly List<Listener> listeners = new List<Listener>();

        /// <summary>The declared argument types, in order (used to inject them into commands).</summary>
        internal abstract Type[] ParameterTypes { get; }

        /// <summary>Adds a listener that gets the raw arguments; for the command binder.</summary>
        internal void AddRawListener(Action<object[]> listener)
        {
            listeners.Add(new Listener(listener, listener, false));
        }

        internal void RemoveRawListener(Action<object[]> listener)
        {
            Remove(listener);
        }

        protected void Add(Delegate original, Action<object[]> invoke, bool once)
        {
            if (original == null)
            {
                throw new ArgumentNullException(nameof(original), "A signal listener cannot be null.");
            }
            foreach (Listener listener in listeners)
            {
                if (listener.once == once && listener.original.Equals(original))
                {
                    return;
                }
            }
            listeners.Add(new Listener(original, invoke, once));
        }

        protected void Remove(Delegate original)
        {
            if (original == null)
            {
                return;
            }
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                if (listeners[i].original.Equals(original))
                {
                    listeners[i].removed = true;
                    listeners.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Calls the listeners present when the dispatch starts. One removed meanwhile is skipped; one
        /// added meanwhile waits for the next dispatch. A once-listener is dropped before it runs.
        /// </summary>
        protected void DispatchRaw(object[] args)
        {
            Listener[] snapshot = listeners.ToArray();
            foreach (Listener listener in snapshot)
            {
                if (listener.once)
                {
                    listeners.Remove(listener);
                }
            }
            foreach (Listener listener in snapshot)
            {
                if (listener.removed)
                {
                    continue;
                }
                if (listener.once)
                {
                    listener.removed = true;
                }
                listener.invoke(args);
            }
        }

        private sealed class Listener
        {
            public readonly Delegate original;
            public readonly Action<object[]> invoke;
            public readonly bool once;
            public bool removed;

            public Listener(Delegate original, Action<object[]> invoke, bool once)
            {
                this.original = original;
                this.invoke = invoke;
                this.once = once;
            }
        }
    }

    public class Signal : BaseSignal
    {
        internal override Type[] ParameterTypes => Type.EmptyTypes;

        public void AddListener(Action callback)
        {
            Add(callback, args => callback(), false);
        }

        public void AddOnce(Action callback)
        {
            Add(callback, args => callback(), true);
        }

        public void RemoveListener(Action callback)
        {
            Remove(callback);
        }

        public void Dispatch()
        {
            DispatchRaw(Array.Empty<object>());
        }
    }

    public class Signal<T> : BaseSignal
    {
        internal override Type[] ParameterTypes => new[] { typeof(T) };

        public void AddListener(Action<T> callback)
        {
            Add(callback, args => callback((T)args[0]), false);
        }

        public void AddOnce(Action<T> callback)
        {
            Add(callback, args => callback((T)args[0]), true);
        }

        public void RemoveListener(Action<T> callback)
        {
            Remove(callback);
        }

        public void Dispatch(T type1)
        {
            DispatchRaw(new object[] { type1 });
        }
    }

    public class Signal<T, U> : BaseSignal
    {
        internal override Type[] ParameterTypes => new[] { typeof(T), typeof(U) };

        public void AddListener(Action<T, U> callback)
        {
            Add(callback, args => callback((T)args[0], (U)args[1]), false);
        }

        public void RemoveListener(Action<T, U> callback)
        {
            Remove(callback);
        }

        public void Dispatch(T type1, U type2)
        {
            DispatchRaw(new object[] { type1, type2 });
        }
    }
}
