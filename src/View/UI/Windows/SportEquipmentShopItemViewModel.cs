/*
 * View model for a piece of sport equipment in the shop. It tracks how many are in storage and
 * whether more can be placed, and combines the placement flag with the lock into CanBeBought.
 * Clicking buy closes the window and sends the item data on the injected signal.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class SportEquipmentShopItemViewModel : ShopItem3DViewModel
    {
        private TryToBuySportEquipSignal tryToBuySportEquipSignal;
        private int inStorage;
        private bool cantPlaceMore;
        private SportEquipShopItem data;

        public SportEquipmentShopItemViewModel()
        {
        }

        [Inject]
        public TryToBuySportEquipSignal TryToBuySportEquipSignal
        {
            get { return tryToBuySportEquipSignal; }
            set
            {
                if (Equals(tryToBuySportEquipSignal, value)) return;
                tryToBuySportEquipSignal = value;
                OnPropertyChanged(nameof(this.TryToBuySportEquipSignal));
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
        public bool CanBeBought => !Lock.IsLocked && !CantPlaceMore;

        [Binding]
        public bool CantPlaceMore
        {
            get { return cantPlaceMore; }
            set
            {
                if (cantPlaceMore == value) return;
                cantPlaceMore = value;
                // CanBeBought depends on this flag, so it is announced as well, before the flag
                // itself.
                OnPropertyChanged(nameof(this.CanBeBought));
                OnPropertyChanged(nameof(this.CantPlaceMore));
            }
        }

        public SportEquipShopItem Data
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
            // Hides the window first, then dispatches the stored Data as it is, which is null if
            // Data was never set.
            HideWindow();

            TryToBuySportEquipSignal.Dispatch(Data);
        }
    }
}
