using System;
using UnityEngine;

namespace GalraLio.Shared.Utils
{
    /// <summary>
    /// Marks a string field that holds the name of a type derived from BaseType, picked in the
    /// inspector; TypeHelper.CreateInstanceOf makes the instance from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TypeSelectAttribute : PropertyAttribute
    {
        public Type BaseType { get; private set; }

        public TypeSelectAttribute(Type baseType)
        {
            BaseType = baseType;
        }
    }
}
