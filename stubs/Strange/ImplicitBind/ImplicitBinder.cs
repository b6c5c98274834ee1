// Stands in for StrangeIoC's strange.extensions.implicitBind.impl.ImplicitBinder: binds every
// [Implements] class of an assembly, in the given namespaces, as a singleton of the context.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.implicitBind.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.implicitBind.impl
{
    public class ImplicitBinder : IImplicitBinder
    {
        private readonly InjectionBinder injectionBinder;

        public ImplicitBinder(IInjectionBinder injectionBinder, Assembly assembly)
        {
            this.injectionBinder = injectionBinder as InjectionBinder
                ?? throw new ArgumentException("ImplicitBinder needs the InjectionBinder of its context.", nameof(injectionBinder));
            Assembly = assembly;
        }

        public Assembly Assembly { get; set; }

        public void ScanForAnnotatedClasses(params string[] usingNamespaces)
        {
            if (Assembly == null || usingNamespaces == null)
            {
                return;
            }
            // Only [Implements] is read in this stub; StrangeIoC's ImplicitBinder also acts on
            // [ImplementedBy], [Mediates] and [MediatedBy], which are not looked at here.
            foreach (Type type in LoadableTypes(Assembly))
            {
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters)
                {
                    continue;
                }
                ImplementsAttribute implements = type.GetCustomAttribute<ImplementsAttribute>(false);
                if (implements == null)
                {
                    continue;
                }
                string ns = type.Namespace ?? string.Empty;
                if (!usingNamespaces.Any(prefix => prefix != null && ns.StartsWith(prefix, StringComparison.Ordinal)))
                {
                    continue;
                }
                Type key = implements.DefaultInterface ?? type;
                if (!key.IsAssignableFrom(type))
                {
                    throw new InjectionException("[Implements(typeof(" + key.FullName + "))] on " + type.FullName
                        + ": the class is not a " + key.Name + ".");
                }
                injectionBinder.BindWeakSingleton(key, type);
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
