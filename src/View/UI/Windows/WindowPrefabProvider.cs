/*
 * Resolves which window prefab to use for a WindowType, taking A/B test variants into account.
 * Prepare runs once after injection. It loads every Window in the "Windows" resources folder,
 * keeps only each prefab's name, type, variant key and default flag, then unloads unused assets.
 * GetWindowById returns the variant whose key matches the tester's key when that window is under
 * test. Otherwise, or when no variant matches, it uses the default variant, then any prefab of
 * that type, and finally throws NoSuchWindowFoundException. The chosen prefab is loaded from
 * Resources by name on each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Configs;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class WindowPrefabProvider : IWindowPrefabProvider
    {
        [Inject]
        public IAbTester AbTester { get; set; }        
        
        [PostConstruct]
        public void Prepare()
        {
            // Loads only assets in this folder that carry a Window component.
            var windowObjects = Resources.LoadAll<Window>(pathPrefix);
            windowExtracts = new List<WindowExtract>(windowObjects.Length);
            for (int i = 0; i < windowObjects.Length; i++)
                windowExtracts.Add(WindowExtract.FromResource(windowObjects[i]));
            
            // The extracts hold only names, types and flags, so the loaded prefabs can be released
            // here. They are loaded again on demand.
            Resources.UnloadUnusedAssets();
        }

        public Window GetWindowById(WindowType id)
        {
            // Windows that are not under test skip the key lookup entirely.
            if (!AbTester.IsWindowTesting(id))
                return DefaultWindow(id);
            
            var key = AbTester.GetWindowKey(id);
            
            // The first match in load order wins if several prefabs share a type and key.
            var extract = windowExtracts.FirstOrDefault(x => x.Type.Equals(id) && x.Key == key);

            if (extract != null)
            {
                // For example, prefab name "ShopWindow" gives the resources path
                // "Windows/ShopWindow".
                return Resources.Load<Window>(string.Format("{0}/{1}", pathPrefix, extract.PrefabName));
            }
            
            Debug.LogWarning($"Can not find {id} window with key {key}, returning default");
            return DefaultWindow(id);
        }

        private Window DefaultWindow(WindowType id)
        {
            // A prefab without an AbTestingVariant component counts as a default variant.
            var extract = windowExtracts.FirstOrDefault(x => x.Type.Equals(id) && x.IsDefaultVariant);

            if (extract != null)
            {
                return Resources.Load<Window>(string.Format("{0}/{1}", pathPrefix, extract.PrefabName));
            }
            
            Debug.LogWarning($"Can not find default variant for window {id}, result is undeterminated");
            
            // As a last resort, the first prefab of this type in load order is used.
            extract = windowExtracts.FirstOrDefault(x => x.Type.Equals(id));

            if(extract != null)
                return Resources.Load<Window>(string.Format("{0}/{1}", pathPrefix, extract.PrefabName));
            
            throw new NoSuchWindowFoundException($"Cannot find any window widh type {id}");
        }

        private class WindowExtract
        {
            public string PrefabName { get; set; }
            public WindowType Type { get; set; }
            public string Key { get; set; }
            public bool IsDefaultVariant { get; set; }

            public static WindowExtract FromResource(Window windowObject)
            {
                return new WindowExtract()
                {
                    PrefabName = windowObject.name,
                    Type = windowObject.Type,
                    Key = windowObject.GetComponent<AbTestingVariant>()?.Key,
                    IsDefaultVariant = windowObject.GetComponent<AbTestingVariant>() == null || windowObject.GetComponent<AbTestingVariant>().IsDefault
                };
            }
        }

        private List<WindowExtract> windowExtracts;

        /// <summary>
        /// The resources folder that is scanned in Prepare and prefixed to prefab names when
        /// loading.
        /// </summary>
        private string pathPrefix = "Windows";
    }
    
    /// <summary>
    /// Thrown by DefaultWindow when no prefab of the requested type was found.
    /// </summary>
    [Serializable]
    public class NoSuchWindowFoundException : Exception
    {
        public NoSuchWindowFoundException() { }
        public NoSuchWindowFoundException( string message ) : base( message ) { }
        public NoSuchWindowFoundException( string message, Exception inner ) : base( message, inner ) { }
        protected NoSuchWindowFoundException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context )
            : base( info, context ) { }
    }
}
