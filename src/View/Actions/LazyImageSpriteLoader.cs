/*
 * Puts a lazily loaded sprite on a target Image while the component is enabled, and on disable
 * restores the Image's original sprite, optionally unloading the resource. Loading starts from
 * Start and then from every later OnEnable. A null targetImage makes every step a no-op.
 */
using GalraLio.MyGym.Core.Assets;
using strange.extensions.mediation.impl;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.Actions
{
    /// <summary>
    /// Handles the lazy-loading of a sprite and sets it on a target Image when ready
    /// </summary>
    public class LazyImageSpriteLoader : MonoBehaviour
    {
        [SerializeField]
        protected LazyLoadSprite lazyLoadSprite;
        [SerializeField]
        protected Image targetImage;
        [SerializeField]
        protected bool unloadOnDisable;

        /// <summary>
        /// Guards OnEnable, which Unity calls before Start on first activation, so the first load
        /// happens only once, from Start.
        /// </summary>
        private bool wasStarted = false;

        private Sprite originalSprite;
        
        private void Start()
        {
            if (targetImage == null)
            {
                return;
            }
            wasStarted = true;
            TryLoad();
        }

        private void OnEnable()
        {
            if (targetImage == null)
            {
                return;
            }
            if (wasStarted)
            {
                TryLoad();
            }
        }

        private void OnDisable()
        {
            if (targetImage == null || !wasStarted)
            {
                return;
            }

            if (originalSprite != null)
            {
                targetImage.sprite = originalSprite;
            }
            if (unloadOnDisable)
            {
                lazyLoadSprite.Unload();
            }
        }
        
        private void TryLoad()
        {
            // Captured on the first TryLoad and kept after that; if the Image starts with no
            // sprite it stays null, so OnDisable leaves the loaded sprite in place.
            if (originalSprite == null)
            {
                originalSprite = targetImage.sprite;
            }
            // Loads only while the Image still shows the captured sprite, so a sprite set by other
            // code in the meantime is not replaced.
            if (ReferenceEquals(targetImage.sprite, originalSprite) && lazyLoadSprite.IsValidResource)
            {
                Sprite sprite = lazyLoadSprite.Resource;

                if (sprite != null)
                {
                    OnLoadComplete(sprite);
                }
                else
                {
                    lazyLoadSprite.LoadAsync(this, OnLoadComplete);
                }
            }
        }
        
        private void OnLoadComplete(Sprite sprite)
        {
            // An async load that finishes after the object went inactive is dropped, so the sprite
            // restored by OnDisable stays.
            if (sprite != null && gameObject.activeInHierarchy)
            {
                targetImage.sprite = sprite;
            }
        }
    }
}
