using System;
using System.Reflection;
using UnityEngine;

namespace GalraLio.MyGym.Core.Assets
{
    /// <summary>
    /// A ScriptableObject of which the game uses one asset, loaded from Resources on first access
    /// from the path in the class's SingletonResource attribute.
    /// </summary>
    public abstract class SingletonResource<T> : ScriptableObject where T : SingletonResource<T>
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Load();
                }

                return _instance;
            }
        }

        private static T Load()
        {
            var attribute = typeof(T).GetCustomAttribute<SingletonResourceAttribute>();
            // Without the attribute the asset is looked up under the class name.
            string path = attribute != null ? attribute.Path : typeof(T).Name;
            var asset = Resources.Load<T>(path);
            if (asset == null)
            {
                Debug.LogError(String.Format("Singleton resource {0} not found at path {1}", typeof(T).Name, path));
            }

            return asset;
        }
    }
}
