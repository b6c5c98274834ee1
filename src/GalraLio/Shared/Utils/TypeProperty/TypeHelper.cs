using System;
using System.Linq;
using UnityEngine;

namespace GalraLio.Shared.Utils.TypeProperty
{
    /// <summary>
    /// Creates objects from type names stored in the inspector (see TypeSelect).
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// Creates an instance of the type named typeName (full or short name) that must be a T
        /// with a public parameterless constructor. Returns null, with an error logged when
        /// logErrors is set, when the name is empty or names no such type.
        /// </summary>
        public static T CreateInstanceOf<T>(string typeName, bool logErrors = true) where T : class
        {
            Type type = string.IsNullOrEmpty(typeName) ? null : FindType(typeName);
            if (type == null || !typeof(T).IsAssignableFrom(type) || type.IsAbstract)
            {
                if (logErrors)
                    Debug.LogError($"TypeHelper: '{typeName}' is not a {typeof(T).Name} type that can be created");
                return null;
            }

            return (T) Activator.CreateInstance(type);
        }

        private static Type FindType(string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type != null)
                return type;

            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => assembly.GetTypes())
                .FirstOrDefault(t => t.FullName == typeName || t.Name == typeName);
        }
    }
}
