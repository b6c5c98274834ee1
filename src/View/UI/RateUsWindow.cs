/*
 * Backs the rate-us window with a view model that offers two actions: sending the player to the
 * store, or opening a support message. Its dependencies arrive through injected properties, and
 * each raises a change notification only when the new value differs from the stored one. RateUs
 * opens the store, logs an analytics event, hides the window and marks the profile as already
 * rated. SendMail hides the window and dispatches a support request whose topic carries the
 * product name, profile id and app version. RateUsWindow ties this view model to the rate-us
 * window type.
 */
using System;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    public class RateUsViewModel : WindowViewModel
    {
        /// <summary>
        /// Every injected property here follows the same pattern: it returns early when Equals
        /// reports no change, otherwise it stores the value and raises a notification under the
        /// property's own name.
        /// </summary>
        [Inject]
        public IStoreOpener StoreOpener
        {
            get { return storeOpener;  }
            set
            {
                if (Equals(storeOpener, value)) return;

                storeOpener = value;
                OnPropertyChanged("StoreOpener");
            }
        }

        [Inject]
        public IAnalytics Analytics
        {
            get { return analytics;  }
            set
            {
                if (Equals(analytics, value)) return;

                analytics = value;
                OnPropertyChanged("Analytics");
            }
        }

        [Inject]
        public WindowHideRequest WindowHideRequest
        {
            get { return windowHideRequest;  }
            set
            {
                if (Equals(windowHideRequest, value)) return;

                windowHideRequest = value;
                OnPropertyChanged("WindowHideRequest");
            }
        }

        [Inject]
        public ILogicPlayerProfile PlayerProfile
        {
            get { return playerProfile; }
            set
            {
                if (Equals(playerProfile, value)) return;

                playerProfile = value;
                OnPropertyChanged("PlayerProfile");
            }
        }

        [Inject]
        public LocallySavedData LocallySavedData
        {
            get { return locallySavedData; }
            set
            {
                if (Equals(locallySavedData, value)) return;

                locallySavedData = value;
                OnPropertyChanged("LocallySavedData");
            }
        }

        [Inject]
        public ContactSupportRequest ContactSupportRequest
        {
            get { return contactSupportRequest; }
            set
            {
                if (Equals(contactSupportRequest, value)) return;

                contactSupportRequest = value;
                OnPropertyChanged("ContactSupportRequest");
            }
        }

        /// <summary>
        /// Marked UsedImplicitly because it is reached through UI binding rather than direct calls.
        /// The store is opened and the event logged before the window is hidden, and the profile's
        /// rated flag is set last.
        /// </summary>
        [JetBrains.Annotations.UsedImplicitly]
        public void RateUs()
        {
            StoreOpener.OpenStore();
            Analytics.GameEvent("RateUS");
            WindowHideRequest.Dispatch();
            PlayerProfile.alreadyRateUs = true;
        }

        [JetBrains.Annotations.UsedImplicitly]
        public void SendMail()
        {
            // The window is hidden first, before the support request is built and dispatched.
            WindowHideRequest.Dispatch();
            
            var playerId = LocallySavedData.ProfileId;
            var topic = $"{Application.productName} improvements (Player id: {(playerId != string.Empty ? playerId : "<none>")}, v{Application.version})";
            // The body holds only a greeting to Application.companyName and two line breaks, so
            // the rest of the message is left for the player to write.
            var message = $"Hello {Application.companyName}!\n\n";
            ContactSupportRequest.Dispatch(new SupportRequest{ Message = message, Topic = topic});
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IStoreOpener storeOpener;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IAnalytics analytics;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private WindowHideRequest windowHideRequest;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ILogicPlayerProfile playerProfile;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private LocallySavedData locallySavedData;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ContactSupportRequest contactSupportRequest;
    }

    public class RateUsWindow : Window<RateUsViewModel>
    {
        public override WindowType Type => new WindowTypes.RateUs();
    }
}
