// Part of the StrangeIoC stand-in (strange.extensions.injector.impl): the key type of the injection
// binder (a type plus an optional name compared by equality) and the table that maps keys to bindings.
using System;
using System.Collections.Generic;

namespace strange.extensions.injector.impl
{
    internal readonly struct BindingKey : IEquatable<BindingKey>
    {
        public readonly Type type;
        public readonly object name;

        public BindingKey(Type type, object name)
        {
            this.type = type;
            this.name = name;
        }

        public bool Equals(BindingKey other)
        {
            return type == other.type && Equals(name, other.name);
        }

        public override bool Equals(object obj)
        {
            return obj is BindingKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (type == null ? 0 : type.GetHashCode()) * 397 ^ (name == null ? 0 : name.GetHashCode());
        }

        public override string ToString()
        {
            string typeName = type == null ? "<null>" : type.FullName;
            return name == null ? typeName : typeName + " named '" + name + "' (" + name.GetType().Name + ")";
        }
    }

    /// <summary>
    /// Keys to bindings. Each key keeps the bindings made for it in order; the last one answers.
    /// When a binding leaves a key (for instance <c>ToName</c> moves it from the unnamed key to a
    /// named one), the binding it had covered answers again.
    /// </summary>
    internal sealed class BindingTable
    {
        private readonly Dictionary<BindingKey, List<InjectionBinding>> entries =
            new Dictionary<BindingKey, List<InjectionBinding>>();

        public InjectionBinding Get(BindingKey key)
        {
            List<InjectionBinding> list;
            if (entries.TryGetValue(key, out list) && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        public void Add(BindingKey key, InjectionBinding binding)
        {
            List<InjectionBinding> list;
            if (!entries.TryGetValue(key, out list))
            {
                list = new List<InjectionBinding>();
                entries.Add(key, list);
            }
            list.Remove(binding);
            list.Add(binding);
        }

        public void Remove(BindingKey key, InjectionBinding binding)
        {
            List<InjectionBinding> list;
            if (entries.TryGetValue(key, out list))
            {
                list.Remove(binding);
                if (list.Count == 0)
                {
                    entries.Remove(key);
                }
            }
        }

        /// <summary>Removes every binding made for the key and returns them.</summary>
        public List<InjectionBinding> RemoveAll(BindingKey key)
        {
            List<InjectionBinding> list;
            if (entries.TryGetValue(key, out list))
            {
                entries.Remove(key);
                return list;
            }
            return new List<InjectionBinding>();
        }
    }
}
