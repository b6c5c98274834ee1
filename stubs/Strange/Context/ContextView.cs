// Stands in for StrangeIoC's strange.extensions.context.impl.ContextView: the MonoBehaviour that holds a
// context; views below it are injected from that context, and destroying it removes the context.
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        private IContext contextValue;
        private List<View> pendingViews;

        /// <summary>The context; views that woke below this object before it was set are handed to it.</summary>
        public IContext context
        {
            get
            {
                return contextValue;
            }
            set
            {
                contextValue = value;
                Context assigned = value as Context;
                if (assigned != null && pendingViews != null)
                {
                    List<View> views = pendingViews;
                    pendingViews = null;
                    foreach (View view in views)
                    {
                        assigned.AddView(view);
                    }
                }
            }
        }

        protected virtual void OnDestroy()
        {
            Context current = context as Context;
            if (current != null)
            {
                current.OnRemove();
            }
        }

        internal void AddPendingView(View view)
        {
            if (pendingViews == null)
            {
                pendingViews = new List<View>();
            }
            if (!pendingViews.Contains(view))
            {
                pendingViews.Add(view);
            }
        }

        internal void RemovePendingView(View view)
        {
            pendingViews?.Remove(view);
        }
    }
}
