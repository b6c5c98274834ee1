using strange.extensions.injector.api;

namespace GalraLio.MyGym.Core.Strange
{
    /// <summary>
    /// Adds an add-on's bindings to a context once the context's own bindings are made; it is
    /// injected from that context first.
    /// </summary>
    public interface IContextInstaller
    {
        void ExecuteAfterBind(IInjectionBinder binder);
    }
}
