// Stands in for StrangeIoC's strange.extensions.context.impl.CrossContext: a context with an injection
// binder whose CrossContext() bindings are shared with every other context of the app.
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class CrossContext : Context
    {
        private BindingTable crossContextBindings;

        public CrossContext(MonoBehaviour view, ContextStartupFlags flags)
            : base(view, flags)
        {
        }

        public IInjectionBinder injectionBinder { get; private set; }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            InjectionBinder binder = new InjectionBinder();
            CrossContext first = firstContext as CrossContext;
            crossContextBindings = first == null || first == this ? new BindingTable() : first.crossContextBindings;
            binder.CrossContextBindings = crossContextBindings;
            injectionBinder = binder;
            injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
        }

        protected override void InjectView(View view)
        {
            injectionBinder.injector.Inject(view, false);
        }

        internal override void OnRemove()
        {
            if (removed)
            {
                return;
            }
            base.OnRemove();
            ((InjectionBinder)injectionBinder).DetachFromCrossContext();
        }
    }
}
