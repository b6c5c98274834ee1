using System;
using UnityEngine;

namespace GalraLio.MyGym.Core.Assets
{
    /// <summary>
    /// Marks a string field that holds a Resources path of an asset of the given type; the editor
    /// shows an asset picker for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ResourceSelectorAttribute : PropertyAttribute
    {
        public Type ResourceType { get; }

        public ResourceSelectorAttribute(Type resourceType)
        {
            ResourceType = resourceType;
        }
    }
}
