/*
 * Drives a zone sign in the UI through UnityWeld data binding, exposing template, icon and title
 * properties that raise PropertyChanged when they change. The data comes from a ZoneInfoProvider:
 * its TemplateChanged event pushes a new template in, and a coroutine asks it to Refresh once a
 * second. A click either calls the provider directly or first moves the camera to the sign's
 * anchor.
 */
using System.Collections;
using System.ComponentModel;
using JetBrains.Annotations;
using GalraLio.MyGym.View.CameraHelpers;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    [Binding]
    public class ZoneSignViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts on a locked template with a default provider until InfoProvider is assigned.
        /// </summary>
        ZoneSignTemplate _template = new LockedZone();
        ZoneSignAnchor _anchor;
        Sprite _icon;
        ZoneInfoProvider provider = new DefaultZoneInfoProvider();

        public ZoneSignViewModel()
        {
        }

        [Binding]
        public ZoneSignTemplate Template
        {
            get
            {
                return _template;
            }
            set
            {
                if (Equals(_template, value))
                    return;

                _template = value;
                // After storing the value, the template is re-read from
                // InfoProvider.CurrentTemplate, so the provider's value is what ends up stored.
                // The Equals check stops the nested set once the two match.
                OnTemplateChanged();
                OnPropertyChanged("Template");
            }
        }

        public ZoneSignAnchor Anchor
        {
            get
            {
                return _anchor;
            }
            set
            {
                if (Equals(_anchor, value))
                    return;

                _anchor = value;
                OnPropertyChanged("Anchor");
            }
        }

        [Binding]
        public Sprite Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (Equals(_icon, value))
                    return;

                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        [Binding]
        public string Title { get { return InfoProvider.Name; } }

        public ZoneInfoProvider InfoProvider
        {
            get
            {
                return provider;
            }
            set
            {
                if (Equals(provider, value))
                    return;

                // Unhooks the old provider so its template events no longer reach this sign.
                if (provider != null)
                {
                    provider.TemplateChanged -= OnTemplateChanged;
                }

                provider = value;

                OnPropertyChanged("Title");
                OnPropertyChanged("InfoProvider");

                provider.TemplateChanged += OnTemplateChanged;
                // Refresh is called at once so the new provider can report its template without
                // waiting for the first tick of the loop.
                provider.Refresh();
            }
        }

        [UsedImplicitly]
        public IEnumerator Start()
        {
            // Unity's null check on this turns false once the component is destroyed, which ends
            // the loop.
            while(this)
            {
                yield return new WaitForSeconds(1f);

                if(provider == null) continue;
                provider.Refresh();
            }
        }

        void OnTemplateChanged()
        {
            Template = InfoProvider.CurrentTemplate;
        }

        [UsedImplicitly]
        public void OnSignClicked()
        {
            var camera = CameraController.instance;

            // Anchor must be assigned before the sign is clicked.
            var pos = Anchor.transform.position;

            if (provider.ShouldMoveCameraManualy)
            {
                // Moves to the anchor's x and z on the ground plane at zoom 0.6, and calls the
                // provider only when the animation completes.
                camera.Animate(
                    new CameraMovement
                        {
                            Position = new Vector3(pos.x, 0, pos.z),
                            Zoom = 0.6f,
                            IgnoreOldCallback = true,
                            OnComplete = (whatever) => provider.OnSignClicked(),
                        });
            }
            else
            {
                provider.OnSignClicked();
            }
        }

        #region PropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;

            if (handler == null)
                return;

            handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
