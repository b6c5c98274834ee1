// Stands in for StrangeIoC's strange.extensions.injector.api: the injection binder, binding and
// injector contracts the game codes against, and the error raised when a lookup cannot be served.
using System;
using strange.framework.api;

namespace strange.extensions.injector.api
{
    /// <summary>Maps keys (a type and an optional name) to what the injector hands out.</summary>
    public interface IInjectionBinder : IInstanceProvider
    {
        IInjector injector { get; }

        IInjectionBinding Bind<T>();

        IInjectionBinding Bind(Type key);

        T GetInstance<T>(object name);

        void Unbind<T>();
    }

    /// <summary>
    /// One binding: one or more keys, an optional name, and what they resolve to. Every call returns
    /// the same binding so that calls chain in any order.
    /// </summary>
    public interface IInjectionBinding
    {
        IInjectionBinding Bind<T>();

        IInjectionBinding To<T>();

        IInjectionBinding To(object o);

        IInjectionBinding ToValue(object value);

        IInjectionBinding ToSingleton();

        IInjectionBinding ToName(object name);

        IInjectionBinding Named(object name);

        IInjectionBinding CrossContext();
    }

    /// <summary>Fills the [Inject] properties of an object and calls its [PostConstruct] methods.</summary>
    public interface IInjector
    {
        object Inject(object target);

        object Inject(object target, bool attemptConstructorInjection);
    }

    public class InjectionException : Exception
    {
        public InjectionException(string message)
            : base(message)
        {
        }
    }
}
