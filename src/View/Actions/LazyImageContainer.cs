/*
 * Holds a low-resolution sprite and a lazily loaded high-resolution one, exposes whichever is
 * current through Sprite, and raises PropertyChanged when it changes. Awake shows the low-res
 * sprite. LoadHighRes swaps in the high-res one at once, or when its async load calls back. Unload
 * returns to low-res before releasing the high-res resource.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GalraLio.MyGym.Core.Assets;
using strange.extensions.mediation.impl;
using JetBrains.Annotations;
using UnityEngine;

namespace GalraLio.MyGym.View.Actions {
    [Serializable]
    public class LazyImageContainer : INotifyPropertyChanged
    {
       
        [SerializeField]
        private Sprite lowResSprite;

        [SerializeField]
        private LazyLoadSprite highResSprite;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Sprite sprite;

        /// <summary>
        /// NonSerialized on the backing field keeps subscriber delegates out of Unity
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public Sprite Sprite
        {
            get
            {
                return sprite;
            }
            set
            {
                // Assigning an equal sprite raises no notification.
                if (Equals(sprite, value))
                {
                    return;
                }
                sprite = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// As a plain serializable class this is not called by Unity; its owner must call it for
        /// the low-res sprite to show.
        /// </summary>
        public void Awake()
        {
            Sprite = lowResSprite;
        }

        public void LoadHighRes([NotNull] MonoBehaviour monoBehaviour)
        {
            // A finished load is applied immediately without another LoadAsync.
            if(highResSprite.LoadProgress >= 1f)
            {
                Sprite = highResSprite.Resource;
                return;
            }

            highResSprite.LoadAsync(monoBehaviour, (sprite) => Sprite = sprite);
        }

        public void Unload()
        {
            Sprite = lowResSprite;
            highResSprite.Unload();
        }

        [NotifyPropertyChangedInvocator]
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies "Sprite" when this is called from the setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
