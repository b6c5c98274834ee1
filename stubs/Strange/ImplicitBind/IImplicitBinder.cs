// Stands in for StrangeIoC's strange.extensions.implicitBind.api.IImplicitBinder: the contract of the
// binder that binds the [Implements] classes of an assembly.
using System.Reflection;

namespace strange.extensions.implicitBind.api
{
    public interface IImplicitBinder
    {
        /// <summary>The assembly scanned; by default the one that declares the context's class.</summary>
        Assembly Assembly { get; set; }

        /// <summary>
        /// Binds each class of <see cref="Assembly"/> that carries [Implements] and whose namespace starts
        /// with one of the prefixes ("" means every namespace): to itself, or to the type the attribute
        /// names, as a singleton. An explicit binding of the same key, made before or after, wins.
        /// </summary>
        void ScanForAnnotatedClasses(params string[] usingNamespaces);
    }
}
