/*
 * Base view model for windows that tracks network state as a two-state flag. The injected checker
 * supplies the cached status, and the injected signal pushes changes once Start has subscribed.
 * OnStatusChanged acts only on transitions between OK and non-OK: it sets InternetUnavailable and
 * calls a subclass hook. Subclasses call ReadyToClose to raise Close, which Window<TViewModel>
 * handles by hiding the window.
 */
using System;
using System.ComponentModel;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.General
{
    public class WindowViewModel : strange.extensions.mediation.impl.View, INotifyPropertyChanged
    {
        private INetworkStatusChecker networkStatusChecker;

        [Inject]
        public INetworkStatusChecker NetworkStatusChecker
        {
            get { return networkStatusChecker; }
            set
            {
                if (Equals(networkStatusChecker, value))
                    return;
                networkStatusChecker = value;
                OnPropertyChanged(nameof(NetworkStatusChecker));
            }
        }

        private NetworkStatusChanged networkStatusChanged;

        [Inject]
        public NetworkStatusChanged NetworkStatusChanged
        {
            get { return networkStatusChanged; }
            set
            {
                if (Equals(networkStatusChanged, value))
                    return;
                networkStatusChanged = value;
                OnPropertyChanged(nameof(NetworkStatusChanged));
            }
        }

        private bool internetUnavailable;

        [Binding]
        public bool InternetUnavailable 
        { 
            get { return internetUnavailable; }
            set
            {
                if(internetUnavailable == value)
                    return;
                internetUnavailable = value;
                OnPropertyChanged(nameof(InternetUnavailable));
            }
        }
        
        /// <summary>
        /// The empty default lets ReadyToClose raise the event even when nothing has subscribed.
        /// </summary>
        public event Action Close = () => { };
        
        /// <summary>
        /// This pulls the cached status at once instead of waiting for the next signal. Window
        /// calls it after parsing options, so the flag is correct from the start.
        /// </summary>
        public void CheckNetwork()
        {
            OnStatusChanged(NetworkStatusChecker.CachedStatus);
        }
        
        /// <summary>
        /// The status starts as OK, so a first non-OK status counts as a transition and triggers
        /// OnNetworkDisabled.
        /// </summary>
        private GenericNetworkStatus currentStatus = GenericNetworkStatus.OK;

        protected override void Start()
        {
            base.Start();
            // If the signal was not injected, the view model gets no live updates. The listener is
            // removed again in OnDestroy.
            NetworkStatusChanged?.AddListener(OnStatusChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            NetworkStatusChanged?.RemoveListener(OnStatusChanged);
        }

        private void OnStatusChanged(GenericNetworkStatus status)
        {
            // Example: current OK and incoming non-OK sets the flag and calls OnNetworkDisabled.
            // Current non-OK and incoming non-OK changes nothing. Current non-OK and incoming OK
            // clears the flag and calls OnNetworkEnabled.
            if (currentStatus == GenericNetworkStatus.OK && status != GenericNetworkStatus.OK)
            {
                InternetUnavailable = true;
                OnNetworkDisabled();
            }
            else if (currentStatus != GenericNetworkStatus.OK && status == GenericNetworkStatus.OK)
            {
                InternetUnavailable = false;
                OnNetworkEnabled();
            }

            // The status is stored in every case, so the next comparison uses the latest value.
            currentStatus = status;
        }

        protected virtual void OnNetworkDisabled() { }

        protected virtual void OnNetworkEnabled() { }

        protected void ReadyToClose()
        {
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when the argument is omitted.
        /// </summary>
        public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    
    /// <summary>
    /// A concrete view model with only the base behaviour, for windows that need nothing more.
    /// </summary>
    public class EmptyWinowViewModel : WindowViewModel {}
}
