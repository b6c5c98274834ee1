// Stands in for StrangeIoC's strange.extensions.context.api: the context contract and its start-up flags.
using System;

namespace strange.extensions.context.api
{
    public interface IContext
    {
        /// <summary>Maps the bindings, injects the views that woke early, then launches.</summary>
        void Start();
    }

    [Flags]
    public enum ContextStartupFlags
    {
        /// <summary>The constructor does not start the context; the caller calls Start().</summary>
        MANUAL_MAPPING = 1
    }
}
