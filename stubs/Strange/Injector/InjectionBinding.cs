// Stands in for StrangeIoC's strange.extensions.injector.impl.InjectionBinding: one binding of the
// injection binder, built by chained calls in any order (Bind, To, ToValue, ToSingleton, ToName,
// CrossContext).
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    internal enum InjectionBindingType
    {
        DEFAULT,
        SINGLETON,
        VALUE
    }

    internal class InjectionBinding : IInjectionBinding
    {
        private readonly InjectionBinder owner;
        private readonly List<Type> keys = new List<Type>();

        internal InjectionBinding(InjectionBinder owner, bool weak)
        {
            this.owner = owner;
            isWeak = weak;
        }

        /// <summary>DEFAULT makes a new instance per lookup; SINGLETON one per binding; VALUE a given object.</summary>
        internal InjectionBindingType type { get; private set; }

        internal object name { get; private set; }

        internal bool isCrossContext { get; private set; }

        internal InjectionBinder Owner => owner;

        internal IList<Type> Keys => keys;

        /// <summary>The class given by To; null means the first key itself.</summary>
        internal Type ConcreteType { get; private set; }

        /// <summary>An object given by ToValue, or by To(object) with an instance rather than a type.</summary>
        internal object Value { get; private set; }

        internal bool HasGivenObject { get; private set; }

        /// <summary>The object made by a SINGLETON binding, once made.</summary>
        internal object SingletonInstance { get; set; }

        /// <summary>The given object (value or singleton) has had its one injection.</summary>
        internal bool GivenObjectInjected { get; set; }

        /// <summary>An implicit binding ([Implements]): never overrides another, and any explicit one overrides it.</summary>
        internal bool isWeak { get; }

        /// <summary>To(null) was called, for the error message when nothing can be made.</summary>
        internal bool ToNullCalled { get; private set; }

        /// <summary>Keys under which this binding is entered in its binder's table and in the shared cross-context table.</summary>
        internal readonly List<BindingKey> localKeys = new List<BindingKey>();
        internal readonly List<BindingKey> crossKeys = new List<BindingKey>();

        public IInjectionBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        public IInjectionBinding Bind(Type key)
        {
            if (key == null)
            {
                throw new InjectionException("Bind was given a null type.");
            }
            if (!keys.Contains(key))
            {
                keys.Add(key);
            }
            owner.Rekey(this);
            return this;
        }

        public IInjectionBinding To<T>()
        {
            return To(typeof(T));
        }

        public IInjectionBinding To(object o)
        {
            Type t = o as Type;
            if (t != null)
            {
                ConcreteType = t;
            }
            else if (o == null)
            {
                ToNullCalled = true;
            }
            else
            {
                // An instance given to To is served as is, whatever the binding type.
                Value = o;
                HasGivenObject = true;
            }
            return this;
        }

        public IInjectionBinding ToValue(object value)
        {
            type = InjectionBindingType.VALUE;
            Value = value;
            HasGivenObject = true;
            GivenObjectInjected = false;
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            // A value binding stays a value binding.
            if (type != InjectionBindingType.VALUE)
            {
                type = InjectionBindingType.SINGLETON;
            }
            return this;
        }

        public IInjectionBinding ToName(object name)
        {
            this.name = name;
            owner.Rekey(this);
            return this;
        }

        public IInjectionBinding Named(object name)
        {
            return ToName(name);
        }

        public IInjectionBinding CrossContext()
        {
            isCrossContext = true;
            owner.Rekey(this);
            return this;
        }

        public override string ToString()
        {
            string target = HasGivenObject ? "value " + Value : (ConcreteType ?? (keys.Count > 0 ? keys[0] : null))?.FullName;
            return "binding [" + string.Join(", ", keys) + "]" + (name != null ? " named '" + name + "'" : "")
                + " to " + target + " (" + type + (isCrossContext ? ", cross-context" : "") + ")";
        }
    }
}
