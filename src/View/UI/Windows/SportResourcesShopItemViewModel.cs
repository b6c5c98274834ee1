/*
 * View model for a sport resource offered in the shop, exposing storage count, icon and skip state
 * for binding. Its buy and skip buttons dispatch the view model itself on injected signals, so
 * handlers receive all of its state. CheckForUpdate passes the item data and the injected shop to
 * the current lock to ask whether it still applies. Once the lock no longer applies,
 * CheckForUpdate replaces it with NoLock; either way it then copies the lock's skip price into
 * SkipPrice.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.Locks;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class SportResourcesShopItemViewModel : ShopItemViewModel
    {
        private TryToBuySportResourceSignal tryToBuySignal;
        private TryToSkipSportResourceSignal tryToSkipSignal;
        private ShoppingProvider shop;
        private int inStorage;
        private Sprite icon;

        private bool forceShowSkip;
        private bool skipAvailable;
        private int skipPrice;
        private SportResourceShopItem data;

        public SportResourcesShopItemViewModel()
        {
        }

        [Inject]
        public TryToBuySportResourceSignal TryToBuySignal
        {
            get { return tryToBuySignal; }
            set
            {
                if (Equals(tryToBuySignal, value)) return;
                tryToBuySignal = value;
                OnPropertyChanged(nameof(this.TryToBuySignal));
            }
        }

        [Inject]
        public TryToSkipSportResourceSignal TryToSkipSignal
        {
            get { return tryToSkipSignal; }
            set
            {
                if (Equals(tryToSkipSignal, value)) return;
                tryToSkipSignal = value;
                OnPropertyChanged(nameof(this.TryToSkipSignal));
            }
        }

        [Inject]
        public ShoppingProvider Shop
        {
            get { return shop; }
            set
            {
                if (Equals(shop, value)) return;
                shop = value;
                OnPropertyChanged(nameof(this.Shop));
            }
        }

        [Binding]
        public int InStorage
        {
            get { return inStorage; }
            set
            {
                if (inStorage == value) return;
                inStorage = value;
                OnPropertyChanged(nameof(this.InStorage));
            }
        }
        
        [Binding]
        public Sprite Icon
        {
            get { return icon; }
            set
            {
                if (Equals(icon, value)) return;
                icon = value;
                OnPropertyChanged(nameof(this.Icon));
            }
        }

        /// <summary>
        /// A plain flag for binding; setting it only raises a notification.
        /// </summary>
        [Binding]
        public bool ForceShowSkip
        {
            get { return forceShowSkip; }
            set
            {
                if (forceShowSkip == value) return;
                forceShowSkip = value;
                OnPropertyChanged(nameof(this.ForceShowSkip));
            }
        }

        [Binding]
        public bool SkipAvailable
        {
            get { return skipAvailable; }
            set
            {
                if (skipAvailable == value) return;
                skipAvailable = value;
                OnPropertyChanged(nameof(this.SkipAvailable));
            }
        }

        [Binding]
        public int SkipPrice
        {
            get { return skipPrice; }
            set
            {
                if (skipPrice == value) return;
                skipPrice = value;
                OnPropertyChanged(nameof(this.SkipPrice));
            }
        }

        public SportResourceShopItem Data
        {
            get { return data; }
            set
            {
                if (Equals(data, value)) return;
                data = value;
                OnPropertyChanged(nameof(this.Data));
            }
        }

        [Binding]
        public void OnBuyClicked()
        {
            // Sends this view model rather than Data, so handlers get the whole item state,
            // including Data.
            TryToBuySignal.Dispatch(this);
        }

        [Binding]
        public void OnSkipClicked()
        {
            // Like buying, skipping hands the whole view model to the signal's handlers.
            TryToSkipSignal.Dispatch(this);
        }

        public override void CheckForUpdate()
        {
            // The base Lock always answers true here, so only a subclass that overrides
            // StillLocked can unlock the item. The replacement goes through the Lock setter, which
            // raises IsLocked and Lock so bound views update.
            if (!Lock.StillLocked(Data, Shop))
            {
                Lock = new NoLock();
            }

            // Read after any replacement. For example, if a lock with a skip price of 30 reports
            // it no longer applies, it becomes NoLock and SkipPrice drops to the default of 0.
            SkipPrice = Lock.SkipPrice;
        }
    }
}
