/*
 * Backs one bank shop entry for UnityWeld bindings. It holds the display state (icon, real-money
 * price, currency bundle, badge, bonus percent, free flag and an optional soft price) and reports
 * changes through INotifyPropertyChanged. Each setter returns early when the new value equals the
 * old one. Otherwise it stores the value and raises its own name plus the names of any computed
 * properties that read it. A click passes the stored Data to the injected TryToBuyInAppItem
 * signal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class BankItemViewModel: INotifyPropertyChanged
    {
        private Sprite _icon;
        private string _priceReal;
        /// <summary>
        /// The setter compares this by reference, because List does not override Equals. Assigning
        /// a new list with the same contents still notifies, but editing the current list in place
        /// raises nothing.
        /// </summary>
        private List<ICurrency> _value;
        private BankBadgeType _badge;
        private BankShopItem _data;
        private int _percent;
        private bool _isFree;
        private bool _hasSoftPrice;
        private ItemPriceViewModel _price;

        [Inject]
        public TryToBuyInAppItem TryToBuyInAppItem { get; set; }

        /// <summary>
        /// This reads the first currency in Value, so Value must be non-null and hold at least one
        /// entry before this or CostIcon is read, or First throws.
        /// </summary>
        [Binding]
        public string CostValue => $"{Value.First().Amount}";

        [Binding]
        public Sprite CostIcon => Icons.Currencies.IconByType(Value.First().Type);

        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                if (Equals(_icon, value))
                    return;
                
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        [Binding]
        public string PriceReal
        {
            get => _priceReal;
            set
            {
                if(string.Equals(_priceReal, value, StringComparison.Ordinal))
                    return;
                
                _priceReal = value;
                OnPropertyChanged("PriceReal");
            }
        }

        [Binding]
        public bool IsBestValue => Badge == BankBadgeType.Best;

        /// <summary>
        /// A free item gives true even when Percent is 0, while a paid item needs a positive
        /// Percent.
        /// </summary>
        [Binding]
        public bool IsExtraPercent => IsFree || Percent > 0;

        /// <summary>
        /// A free item shows no text. Otherwise Percent 20 gives "20% " followed by the localized
        /// "idMore" string. A paid item with Percent 0 still builds "0% ..." here, while
        /// IsExtraPercent is false.
        /// </summary>
        [Binding]
        public string ExtraPercent => !IsFree? $"{Percent}% {Loc.Get("idMore")}" : string.Empty;
        
        [Binding]
        public bool IsPopular => Badge == BankBadgeType.Popular;

        public List<ICurrency> Value
        {
            get => _value;
            set
            {
                if (Equals(_value, value))
                    return;

                _value = value;
                // CostValue and CostIcon are computed from this list, so they are raised for the
                // view to read them again.
                OnPropertyChanged("CostValue");
                OnPropertyChanged("CostIcon");
                OnPropertyChanged("Value");
            }
        }
        
        public BankBadgeType Badge
        {
            get => _badge;
            set
            {
                if (_badge == value)
                    return;
                
                _badge = value;
                // Any badge other than Best or Popular leaves both flags false.
                OnPropertyChanged("IsBestValue");
                OnPropertyChanged("IsPopular");
                OnPropertyChanged("Badge");
            }
        }

        public BankShopItem Data
        {
            get => _data;
            set
            {
                if (Equals(_data, value))
                    return;
                
                _data = value;
                OnPropertyChanged("Data");
            }
        }

        public int Percent
        {
            get => _percent;
            set
            {
                if (_percent == value) 
                    return;

                _percent = value; 
                // Both bonus properties depend on Percent and IsFree, so either setter raises both
                // of them.
                OnPropertyChanged("IsExtraPercent");
                OnPropertyChanged("ExtraPercent");
                OnPropertyChanged("Percent");
            }
        }

        public bool IsFree
        {
            get => _isFree;
            set
            {
                if (_isFree == value)
                    return;
                
                _isFree = value; 
                OnPropertyChanged("IsExtraPercent");
                OnPropertyChanged("ExtraPercent");
                OnPropertyChanged("IsFree");
            }
        }
        
        [Binding]
        public bool HasSoftPrice
        {
            get => _hasSoftPrice;
            set
            {
                if (_hasSoftPrice == value)
                    return;

                _hasSoftPrice = value;
                OnPropertyChanged("HasSoftPrice");
            }
        }

        [Binding]
        public ItemPriceViewModel Price
        {
            get => _price;
            set
            {
                if (Equals(_price, value))
                    return;
                
                _price = value;
                OnPropertyChanged("Price");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [Binding]
        public void OnClick()
        {
            // TryToBuyInAppItem must be injected before the view calls this. Whatever Data holds
            // at click time is what gets dispatched.
            TryToBuyInAppItem.Dispatch(Data);
        }
    }
}
