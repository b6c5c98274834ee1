using System;

namespace GalraLio.Utils.Serialization
{
    /// <summary>
    /// Marks a type whose values are stored in saves, so its members and numbers must stay fixed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class TSerializableAttribute : Attribute
    {
    }
}
