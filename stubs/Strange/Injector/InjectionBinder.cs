// Stands in for StrangeIoC's strange.extensions.injector.impl.InjectionBinder (with the cross-context
// behaviour of its CrossContextInjectionBinder): keys (type + optional name) to bindings, lookups that
// fall back to the bindings shared across contexts, and the production of instances.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder : IInjectionBinder
    {
        private readonly BindingTable bindings = new BindingTable();
        private readonly List<InjectionBinding> allBindings = new List<InjectionBinding>();
        private readonly Injector injectorImpl;

        public InjectionBinder()
        {
            injectorImpl = new Injector(this);
        }

        public IInjector injector => injectorImpl;

        /// <summary>The table shared by every context of the app; a lookup that finds nothing here looks there.</summary>
        internal BindingTable CrossContextBindings { get; set; }

        public IInjectionBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        public IInjectionBinding Bind(Type key)
        {
            InjectionBinding binding = new InjectionBinding(this, false);
            allBindings.Add(binding);
            return binding.Bind(key);
        }

        /// <summary>
        /// An implicit binding of the key to itself (or to <paramref name="concrete"/>) as a singleton,
        /// made only when no binding of that key is visible here, and overridden by any later explicit one.
        /// </summary>
        internal void BindWeakSingleton(Type key, Type concrete)
        {
            if (HasBinding(key))
            {
                return;
            }
            InjectionBinding binding = new InjectionBinding(this, true);
            allBindings.Add(binding);
            binding.Bind(key);
            binding.To(concrete ?? key);
            binding.ToSingleton();
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T), null);
        }

        public T GetInstance<T>(object name)
        {
            return (T)GetInstance(typeof(T), name);
        }

        public object GetInstance(Type key)
        {
            return GetInstance(key, null);
        }

        public object GetInstance(Type key, object name)
        {
            BindingKey bindingKey = new BindingKey(key, name);
            InjectionBinding binding = FindBinding(bindingKey);
            if (binding == null)
            {
                throw new InjectionException("No binding for " + bindingKey + " in this context or across contexts.");
            }
            return Provide(binding);
        }

        public void Unbind<T>()
        {
            BindingKey bindingKey = new BindingKey(typeof(T), null);
            foreach (InjectionBinding binding in bindings.RemoveAll(bindingKey))
            {
                binding.localKeys.Remove(bindingKey);
                if (binding.crossKeys.Remove(bindingKey))
                {
                    CrossContextBindings?.Remove(bindingKey, binding);
                }
            }
        }

        /// <summary>True when the unnamed key has a binding here or across contexts.</summary>
        internal bool HasBinding(Type key)
        {
            return FindBinding(new BindingKey(key, null)) != null;
        }

        internal InjectionBinding FindBinding(BindingKey key)
        {
            InjectionBinding binding = bindings.Get(key);
            if (binding == null && CrossContextBindings != null)
            {
                binding = CrossContextBindings.Get(key);
            }
            return binding;
        }

        /// <summary>Enters the binding under its current keys and name, here and, if cross-context, in the shared table.</summary>
        internal void Rekey(InjectionBinding binding)
        {
            List<BindingKey> wanted = new List<BindingKey>();
            foreach (Type key in binding.Keys)
            {
                wanted.Add(new BindingKey(key, binding.name));
            }
            Update(bindings, binding, binding.localKeys, wanted);
            if (binding.isCrossContext && CrossContextBindings != null)
            {
                Update(CrossContextBindings, binding, binding.crossKeys, wanted);
            }
        }

        private void Update(BindingTable table, InjectionBinding binding, List<BindingKey> current, List<BindingKey> wanted)
        {
            for (int i = current.Count - 1; i >= 0; i--)
            {
                if (!wanted.Contains(current[i]))
                {
                    table.Remove(current[i], binding);
                    current.RemoveAt(i);
                }
            }
            foreach (BindingKey key in wanted)
            {
                if (current.Contains(key))
                {
                    continue;
                }
                if (binding.isWeak && FindBinding(key) != null)
                {
                    continue;
                }
                table.Add(key, binding);
                current.Add(key);
            }
        }

        /// <summary>
        /// Takes this binder's bindings out of the shared cross-context table (its context is gone). The
        /// binder itself still looks there, for objects that outlive the context and keep it.
        /// </summary>
        internal void DetachFromCrossContext()
        {
            if (CrossContextBindings == null)
            {
                return;
            }
            foreach (InjectionBinding binding in allBindings)
            {
                foreach (BindingKey key in binding.crossKeys)
                {
                    CrossContextBindings.Remove(key, binding);
                }
                binding.crossKeys.Clear();
            }
        }

        /// <summary>Makes and injects an object of a class that has no binding (a command).</summary>
        internal object Create(Type type, IDictionary<Type, object> overrides)
        {
            object made = injectorImpl.Instantiate(type, null, null);
            injectorImpl.InjectInto(made, null, overrides);
            return made;
        }

        /// <summary>
        /// Serves a binding for a lookup made through this binder. A given object or a singleton is
        /// injected once, at its first lookup; a DEFAULT binding makes and injects a new object each
        /// time. Dependencies are looked up here first, then in the binder that made the binding.
        /// </summary>
        internal object Provide(InjectionBinding binding)
        {
            InjectionBinder fallback = binding.Owner == this ? null : binding.Owner;
            if (binding.HasGivenObject)
            {
                object value = binding.Value;
                if (!binding.GivenObjectInjected)
                {
                    binding.GivenObjectInjected = true;
                    if (value != null && !Injector.WasInjected(value))
                    {
                        try
                        {
                            injectorImpl.InjectInto(value, fallback, null);
                        }
                        catch
                        {
                            binding.GivenObjectInjected = false;
                            throw;
                        }
                    }
                }
                return value;
            }

            Type concrete = binding.ConcreteType ?? binding.Keys[0];
            if (binding.type == InjectionBindingType.SINGLETON)
            {
                if (binding.SingletonInstance == null)
                {
                    object instance = injectorImpl.Instantiate(concrete, binding, fallback);
                    // Kept before injection, so a dependency that needs this singleton back gets the same object.
                    binding.SingletonInstance = instance;
                    try
                    {
                        injectorImpl.InjectInto(instance, fallback, null);
                    }
                    catch
                    {
                        // Made again at the next lookup rather than served half-injected.
                        binding.SingletonInstance = null;
                        throw;
                    }
                }
                return binding.SingletonInstance;
            }

            object made = injectorImpl.Instantiate(concrete, binding, fallback);
            injectorImpl.InjectInto(made, fallback, null);
            return made;
        }
    }
}
