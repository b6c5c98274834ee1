/*
 * Base view model for a shop entry, holding the title, price, lock and "new" flag that UnityWeld
 * views bind to. Each setter raises PropertyChanged only when the value actually changes.
 * Subclasses add item-specific state and override CheckForUpdate. HideWindow depends on
 * WindowHideRequest having been injected before it is called.
 */
using System;
using System.ComponentModel;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.Locks;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class ShopItemViewModel : INotifyPropertyChanged
    {
        private WindowHideRequest windowHideRequest;
        private string title;

        private ItemPriceViewModel itemPrice = ItemPriceViewModel.Default;
        private bool isNew;
        /// <summary>
        /// Starts as NoLock, so Lock is not null before anyone sets it and IsLocked reads false.
        /// </summary>
        private Lock @lock = new NoLock();

        public ShopItemViewModel()
        {
        }

        /// <summary>
        /// Filled by injection; HideWindow dispatches through it, so calling HideWindow before
        /// injection throws a NullReferenceException.
        /// </summary>
        [Inject]
        public WindowHideRequest WindowHideRequest
        {
            get { return windowHideRequest; }
            set
            {
                if (Equals(windowHideRequest, value)) return;
                windowHideRequest = value;
                OnPropertyChanged(nameof(this.WindowHideRequest));
            }
        }

        [Binding]
        public string Title
        {
            get { return title; }
            set
            {
                // With ordinal comparison, any difference in characters counts as a change,
                // regardless of culture rules.
                if (string.Equals(title, value, StringComparison.Ordinal)) return;
                title = value;
                OnPropertyChanged(nameof(this.Title));
            }
        }

        [Binding]
        public ItemPriceViewModel ItemPrice
        {
            get { return itemPrice; }
            set
            {
                if (Equals(itemPrice, value)) return;
                itemPrice = value;
                OnPropertyChanged(nameof(this.ItemPrice));
            }
        }

        [Binding]
        public Lock Lock
        {
            get { return @lock; }
            set
            {
                if (Equals(@lock, value)) return;
                @lock = value;
                // IsLocked has no setter of its own and reads through Lock, so its change is
                // announced here, before Lock itself.
                OnPropertyChanged(nameof(IsLocked));
                OnPropertyChanged(nameof(this.Lock));
            }
        }

        [Binding]
        public bool IsLocked => Lock.IsLocked;

        [Binding]
        public bool IsNew
        {
            get { return isNew; }
            set
            {
                if (isNew == value) return;
                isNew = value;
                OnPropertyChanged(nameof(this.IsNew));
            }
        }

        public ItemPrice Price
        {
            // Write-only shortcut that wraps a raw price in a new ItemPriceViewModel, leaving its
            // other two constructor arguments null.
            set { ItemPrice = new ItemPriceViewModel(value, null, null); }
        }

        /// <summary>
        /// Empty hook; subclasses override it to refresh state such as the lock.
        /// </summary>
        public virtual void CheckForUpdate()
        {
        }

        protected void HideWindow()
        {
            WindowHideRequest.Dispatch();
        }

        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
