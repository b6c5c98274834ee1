// Stands in for StrangeIoC's strange.extensions.injector.impl.Injector: makes objects for bindings
// (through their constructor) and fills the [Inject] properties, then calls the [PostConstruct]
// methods, of made and hand-made objects.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class Injector : IInjector
    {
        private const int MaxDepth = 200;

        private static readonly ConditionalWeakTable<object, object> injectedObjects = new ConditionalWeakTable<object, object>();
        private static readonly ConcurrentDictionary<Type, Plan> plans = new ConcurrentDictionary<Type, Plan>();
        private static readonly object marker = new object();

        [ThreadStatic]
        private static int depth;

        private readonly InjectionBinder binder;

        internal Injector(InjectionBinder binder)
        {
            this.binder = binder;
        }

        public object Inject(object target)
        {
            return Inject(target, true);
        }

        /// <summary>
        /// Fills the target's [Inject] properties and calls its [PostConstruct] methods. The target is
        /// already built, so <paramref name="attemptConstructorInjection"/> changes nothing here.
        /// </summary>
        public object Inject(object target, bool attemptConstructorInjection)
        {
            if (target == null)
            {
                throw new InjectionException("Inject was given null: there is no object to inject into.");
            }
            InjectInto(target, null, null);
            return target;
        }

        internal static bool WasInjected(object target)
        {
            object ignored;
            return injectedObjects.TryGetValue(target, out ignored);
        }

        /// <summary>
        /// Fills the properties from this binder (then <paramref name="fallback"/>); an unnamed property
        /// whose type is a key of <paramref name="overrides"/> takes that value instead.
        /// </summary>
        internal void InjectInto(object target, InjectionBinder fallback, IDictionary<Type, object> overrides)
        {
            injectedObjects.AddOrUpdate(target, marker);
            Plan plan = plans.GetOrAdd(target.GetType(), BuildPlan);
            try
            {
                foreach (InjectionPoint point in plan.properties)
                {
                    object value;
                    if (point.name != null || overrides == null || !overrides.TryGetValue(point.property.PropertyType, out value))
                    {
                        value = Resolve(point.property.PropertyType, point.name, fallback,
                            target.GetType().FullName + "." + point.property.Name);
                    }
                    Invoke(() => point.property.SetValue(target, value));
                }
                foreach (MethodInfo method in plan.postConstructs)
                {
                    Invoke(() => method.Invoke(target, null));
                }
            }
            catch
            {
                // Not counted as injected, so a later lookup of its binding tries again.
                injectedObjects.Remove(target);
                throw;
            }
        }

        /// <summary>Makes an object of the type: public parameterless constructor, else the public one with the fewest parameters.</summary>
        internal object Instantiate(Type type, InjectionBinding binding, InjectionBinder fallback)
        {
            if (type.IsInterface || type.IsAbstract || type.ContainsGenericParameters)
            {
                throw new InjectionException("Cannot make an instance of " + type.FullName + " for " + Describe(binding)
                    + ": it is an interface, an abstract class or an open generic"
                    + (binding != null && binding.ToNullCalled ? " (the binding was given To(null))" : "") + ".");
            }
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }

            ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance);
            // StrangeIoC lets a [Construct] attribute choose the constructor; this stub never
            // looks for it and picks by parameter count alone.
            ConstructorInfo constructor = constructors.OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                ?? type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (constructor == null)
            {
                throw new InjectionException("Cannot make an instance of " + type.FullName + " for " + Describe(binding)
                    + ": it has no public constructor.");
            }

            ParameterInfo[] parameters = constructor.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                args[i] = Resolve(parameters[i].ParameterType, null, fallback,
                    "parameter '" + parameters[i].Name + "' of the constructor of " + type.FullName);
            }
            object made = null;
            Invoke(() => made = constructor.Invoke(args));
            return made;
        }

        private static string Describe(InjectionBinding binding)
        {
            return binding == null ? "a command" : binding.ToString();
        }

        private object Resolve(Type type, object name, InjectionBinder fallback, string neededBy)
        {
            BindingKey key = new BindingKey(type, name);
            InjectionBinding binding = binder.FindBinding(key) ?? fallback?.FindBinding(key);
            if (binding == null)
            {
                throw new InjectionException("No binding for " + key + ", needed by " + neededBy + ".");
            }
            if (depth >= MaxDepth)
            {
                throw new InjectionException("Injection went " + MaxDepth + " levels deep at " + key + ", needed by "
                    + neededBy + ": the bindings depend on each other in a circle.");
            }
            depth++;
            try
            {
                return binder.Provide(binding);
            }
            finally
            {
                depth--;
            }
        }

        /// <summary>Runs a reflective call and rethrows what the called code threw, not the reflection wrapper.</summary>
        private static void Invoke(Action call)
        {
            try
            {
                call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static Plan BuildPlan(Type type)
        {
            // NonPublic is part of the flags, so private and protected [Inject] properties and
            // [PostConstruct] methods are used as well; StrangeIoC's reflector reads public
            // members only.
            const BindingFlags declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Add(t);
            }

            // Most derived first, so an override or a hiding property is seen before the base one; then base first.
            List<InjectionPoint> properties = new List<InjectionPoint>();
            HashSet<string> seen = new HashSet<string>();
            foreach (Type t in chain)
            {
                List<InjectionPoint> level = new List<InjectionPoint>();
                foreach (PropertyInfo property in t.GetProperties(declared))
                {
                    if (property.GetIndexParameters().Length > 0 || !seen.Add(property.Name))
                    {
                        continue;
                    }
                    InjectAttribute attribute = (InjectAttribute)Attribute.GetCustomAttribute(property, typeof(InjectAttribute), true);
                    if (attribute == null)
                    {
                        continue;
                    }
                    if (property.GetSetMethod(true) == null)
                    {
                        throw new InjectionException("[Inject] property " + type.FullName + "." + property.Name + " has no setter.");
                    }
                    level.Add(new InjectionPoint(property, attribute.name));
                }
                properties.InsertRange(0, level);
            }

            List<MethodInfo> postConstructs = new List<MethodInfo>();
            HashSet<MethodInfo> definitions = new HashSet<MethodInfo>();
            // StrangeIoC runs [PostConstruct] methods in the order of their priority; this stub
            // runs base classes first and, within a class, in the order reflection lists the
            // methods, with no priority read.
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                foreach (MethodInfo method in chain[i].GetMethods(declared))
                {
                    if (Attribute.GetCustomAttribute(method, typeof(PostConstructAttribute), true) == null
                        || !definitions.Add(method.GetBaseDefinition()))
                    {
                        continue;
                    }
                    if (method.GetParameters().Length > 0)
                    {
                        throw new InjectionException("[PostConstruct] method " + type.FullName + "." + method.Name + " takes parameters.");
                    }
                    postConstructs.Add(method);
                }
            }
            return new Plan(properties, postConstructs);
        }

        private sealed class Plan
        {
            public readonly List<InjectionPoint> properties;
            public readonly List<MethodInfo> postConstructs;

            public Plan(List<InjectionPoint> properties, List<MethodInfo> postConstructs)
            {
                this.properties = properties;
                this.postConstructs = postConstructs;
            }
        }

        private readonly struct InjectionPoint
        {
            public readonly PropertyInfo property;
            public readonly object name;

            public InjectionPoint(PropertyInfo property, object name)
            {
                this.property = property;
                this.name = name;
            }
        }
    }
}
