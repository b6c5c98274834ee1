// Stands in for StrangeIoC's strange.extensions.mediation.impl.View: a MonoBehaviour that injects
// itself from the nearest ContextView above it (else from the first context) when it wakes.
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour
    {
        private bool registered;
        private Context registeredContext;
        private ContextView pendingOn;

        // Each of Awake, OnEnable and Start registers, once: a subclass that hides one of them
        // without calling base still gets injected at the next one the engine calls.
        protected virtual void Awake()
        {
            RegisterWithContext();
        }

        protected virtual void Start()
        {
            RegisterWithContext();
        }

        protected virtual void OnEnable()
        {
            RegisterWithContext();
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
            registeredContext?.RemoveView(this);
            if (pendingOn != null)
            {
                pendingOn.RemovePendingView(this);
            }
            Context.RemoveOrphanView(this);
        }

        /// <summary>
        /// Finds the context: the nearest ContextView on this object or above it; with none, the first
        /// context. The context injects the view now, or right after its bindings are mapped.
        /// </summary>
        private void RegisterWithContext()
        {
            if (registered)
            {
                return;
            }
            registered = true;
            for (Transform t = transform; t != null; t = t.parent)
            {
                ContextView holder = t.GetComponent<ContextView>();
                if (holder == null)
                {
                    continue;
                }
                Context found = holder.context as Context;
                if (found != null && !found.removed)
                {
                    registeredContext = found;
                    found.AddView(this);
                }
                else
                {
                    // The ContextView has no context yet: it hands the view over when it gets one.
                    pendingOn = holder;
                    holder.AddPendingView(this);
                }
                return;
            }
            Context first = Context.LiveFirstContext;
            if (first != null)
            {
                registeredContext = first;
                first.AddView(this);
            }
            else
            {
                Context.AddOrphanView(this);
            }
        }
    }
}
