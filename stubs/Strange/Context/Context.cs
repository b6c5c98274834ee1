// Stands in for StrangeIoC's strange.extensions.context.impl.Context: the base context (first context
// and its children, the Start pipeline mapBindings -> postBindings -> Launch, and the views that wait
// for the bindings to be mapped).
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class Context : IContext
    {
        /// <summary>The first context created (while it lives); later contexts are its children.</summary>
        public static IContext firstContext;

        /// <summary>Views that woke with no context above them before any context existed.</summary>
        private static readonly List<View> orphanViews = new List<View>();

        private readonly List<View> viewCache = new List<View>();
        private readonly List<Context> children = new List<Context>();
        private Context parent;

        public Context(MonoBehaviour view, ContextStartupFlags flags)
        {
            contextView = view;
            Context first = LiveFirstContext;
            if (first == null)
            {
                firstContext = this;
                viewCache.AddRange(orphanViews);
                orphanViews.Clear();
            }
            else
            {
                first.AddContext(this);
            }
            addCoreComponents();
            ContextView root = view as ContextView;
            if (root != null)
            {
                root.context = this;
            }
            if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0)
            {
                Start();
            }
        }

        /// <summary>The ContextView (a MonoBehaviour) this context belongs to.</summary>
        public MonoBehaviour contextView { get; private set; }

        /// <summary>True once mapBindings and postBindings have run: views are injected as they come.</summary>
        internal bool bindingsMapped { get; private set; }

        internal bool removed { get; private set; }

        /// <summary>The first context, unless it was removed or its view is gone.</summary>
        internal static Context LiveFirstContext
        {
            get
            {
                Context first = firstContext as Context;
                if (first != null && (first.removed || first.contextView == null))
                {
                    firstContext = null;
                    first = null;
                }
                return first;
            }
        }

        public virtual void Start()
        {
            mapBindings();
            postBindings();
            bindingsMapped = true;
            InjectViewCache();
            Launch();
        }

        /// <summary>Makes the binders; called by the constructor.</summary>
        protected virtual void addCoreComponents()
        {
        }

        protected virtual void mapBindings()
        {
        }

        protected virtual void postBindings()
        {
        }

        public virtual void Launch()
        {
        }

        internal void AddContext(Context context)
        {
            context.parent = this;
            children.Add(context);
        }

        internal void RemoveContext(Context context)
        {
            children.Remove(context);
            context.parent = null;
        }

        /// <summary>The context is gone (its ContextView was destroyed).</summary>
        internal virtual void OnRemove()
        {
            if (removed)
            {
                return;
            }
            removed = true;
            viewCache.Clear();
            parent?.RemoveContext(this);
            if (firstContext == this)
            {
                firstContext = null;
            }
        }

        /// <summary>Injects the view now, or once the bindings are mapped.</summary>
        internal void AddView(View view)
        {
            if (removed)
            {
                return;
            }
            if (!bindingsMapped)
            {
                if (!viewCache.Contains(view))
                {
                    viewCache.Add(view);
                }
                return;
            }
            InjectView(view);
        }

        internal void RemoveView(View view)
        {
            viewCache.Remove(view);
        }

        internal static void AddOrphanView(View view)
        {
            if (!orphanViews.Contains(view))
            {
                orphanViews.Add(view);
            }
        }

        internal static void RemoveOrphanView(View view)
        {
            orphanViews.Remove(view);
        }

        protected virtual void InjectView(View view)
        {
        }

        private void InjectViewCache()
        {
            View[] views = viewCache.ToArray();
            viewCache.Clear();
            foreach (View view in views)
            {
                if (view == null)
                {
                    continue;
                }
                try
                {
                    InjectView(view);
                }
                catch (Exception e)
                {
                    Debug.LogError("Could not inject view " + view.GetType().FullName + ":\n" + e);
                }
            }
        }
    }
}
