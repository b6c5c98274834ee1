/*
 * Abstract base for an overhead action icon: it holds sprite lists for subclasses and declares
 * members whose base versions do nothing, so a subclass overrides only what it displays.
 */
using GalraLio.MyGym.CustomAssets.Lists;
using UnityEngine;
using UnityEngine.Events;


namespace GalraLio.MyGym.View.UI.OverheadUI.Components
{
    public abstract class ActionIcon: MonoBehaviour
    {
        public SpritesList backgroundImages;
        public SpritesList iconsImages;
        public SpritesList exerciseImages;
        public SpritesList levelImages;

        //should be overridden in single implementation by custom parameters
        public virtual UnityEvent onClick { get; }

        public virtual bool interactable { get; set; }

        /// <summary>
        /// These setters discard the value; a subclass that shows a sprite or text must override
        /// them.
        /// </summary>
        public virtual Sprite backgroundSprite
        {
            set { }
        }

        public virtual Sprite levelSprite
        {
            set { }
        }

        public virtual Sprite iconSprite
        {
            set { }
        }

        public virtual string labelText
        {
            set { }
        }
    }
}
