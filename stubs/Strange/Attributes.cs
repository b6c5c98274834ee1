// Stands in for StrangeIoC's injection attributes: [Inject], [PostConstruct] and [Implements], declared
// in the global namespace as the game uses them.
using System;

/// <summary>Marks a public property to be filled by the injector, optionally by binding name.</summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class InjectAttribute : Attribute
{
    public InjectAttribute()
    {
    }

    public InjectAttribute(object name)
    {
        this.name = name;
    }

    /// <summary>The binding name (a string or an enum value); null for the unnamed binding.</summary>
    public object name { get; set; }
}

/// <summary>Marks a parameterless method that the injector calls after filling the properties.</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class PostConstructAttribute : Attribute
{
}

/// <summary>
/// Marks a class for the implicit binder: it is bound as a singleton to itself, or to the given
/// interface, in the context that scans it.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class ImplementsAttribute : Attribute
{
    public ImplementsAttribute()
    {
    }

    public ImplementsAttribute(Type t)
    {
        DefaultInterface = t;
    }

    /// <summary>The key the class is bound to; null means the class itself.</summary>
    public Type DefaultInterface { get; set; }
}
