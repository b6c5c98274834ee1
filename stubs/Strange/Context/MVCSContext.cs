// Stands in for StrangeIoC's strange.extensions.context.impl.MVCSContext: the context the game's
// contexts derive from, with the signal command binder and the implicit binder.
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.implicitBind.api;
using strange.extensions.implicitBind.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class MVCSContext : CrossContext
    {
        private SignalCommandBinder signalCommandBinder;

        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags)
            : base(view, flags)
        {
        }

        public ICommandBinder commandBinder => signalCommandBinder;

        public IImplicitBinder implicitBinder { get; private set; }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            signalCommandBinder = new SignalCommandBinder(injectionBinder);
            // In Unity the game and this code share one assembly; here the scan defaults to the game's.
            implicitBinder = new ImplicitBinder(injectionBinder, GetType().Assembly);
        }

        internal override void OnRemove()
        {
            if (removed)
            {
                return;
            }
            base.OnRemove();
            // Sequences already running go on (one may be unloading this very context).
            signalCommandBinder.StopListening();
        }
    }
}
