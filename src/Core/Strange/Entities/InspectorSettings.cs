/*
 * Loads a ScriptableObject of type T from Resources after injection, then lets subclasses react
 * once it is loaded.
 */
using System;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Entities
{
    public class InspectorSettings<T> where T:ScriptableObject
    {
        public virtual T Data { get; private set; }
        
        [PostConstruct]
        public void Prepare()
        {
            // The path is Settings/ plus the type's short name; for example, a T named AudioConfig
            // loads Settings/AudioConfig.
            string path = String.Format("Settings/{0}", typeof(T).Name);
            Data = Resources.Load<T>(path);
            // If the load fails, Data stays null, the error is logged and OnLoaded is skipped.
            if (Data == null)
            {
                Debug.LogError(String.Format("Error while loading settings from path {0}", path));
                return;
            }
            OnLoaded();
        }

        protected virtual void OnLoaded()
        {
            
        }
    }
}
