using System;

namespace GalraLio.MyGym.Core.Assets
{
    /// <summary>
    /// Names the Resources path of the one asset behind a SingletonResource class, e.g.
    /// "UI/GUICollections".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SingletonResourceAttribute : Attribute
    {
        public string Path { get; }

        public SingletonResourceAttribute(string path)
        {
            Path = path;
        }
    }
}
