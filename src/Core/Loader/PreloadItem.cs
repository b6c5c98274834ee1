using GalraLio.MyGym.Core.Assets;
using UnityEngine;

namespace GalraLio.MyGym.Core.Loader
{
    [System.Serializable]
    public class PreloadItem
    {
        public enum ItemType
        {
            /// <summary>
            /// A resource to load.
            /// </summary>
            Resource,

            /// <summary>
            /// A scene to load. It will remain in Persistent Scene,
            /// and will technically be a "preload" task for the
            /// scene that will be loaded after '_Loader', but
            /// the scene will have to undergo both loading and "load done" procedure before
            /// the game gets transitioned.
            /// </summary>
            Scene
        }

        public ItemType itemType;

        /// <summary>
        /// A path for the Resource type. For the Scene type it refers to a scene.
        /// </summary>
        [ResourceSelector(typeof(Object))]
        public string resourcePath;

        /// <summary>
        /// If set, then when the item is loaded,
        /// the scene activation is allowed.
        ///
        /// Only supported for Scene type preloads.
        /// </summary>
        public bool allowSceneActivation;

        /// <summary>
        /// Should we wait for previous tasks to complete before we kick-start this task?
        /// </summary>
        public bool waitForPrevious;

        /// <summary>
        /// If set then we are not going to complete the boot process until this
        /// task is fully done.
        /// </summary>
        public bool delayStartupUntilLoaded;

        /// <summary>
        /// By default scene activation is allowed, the item runs without waiting for earlier items,
        /// and it does not hold back startup.
        /// </summary>
        public PreloadItem(
            ItemType itemType, string resourcePath, bool allowSceneActivation = true, 
            bool waitForPrevious = false, bool delayStartupUntilLoaded = false)
        {
            this.itemType = itemType;
            this.resourcePath = resourcePath;
            this.allowSceneActivation = allowSceneActivation;
            this.waitForPrevious = waitForPrevious;
            this.delayStartupUntilLoaded = delayStartupUntilLoaded;
        }
    }
}
