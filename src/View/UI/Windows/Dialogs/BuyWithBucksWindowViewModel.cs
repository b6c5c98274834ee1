/*
 * Backs the dialog that offers to pay with bucks: header, message, price, cancel visibility and
 * bucks amount are exposed to the view through UnityWeld bindings, and each setter raises a change
 * notification only when the value differs. The confirm and cancel callbacks are plain properties
 * set by whoever opens the window. Confirm and Cancel run the matching callback and then call
 * ReadyToClose, so the window closes right after either choice.
 */
using System;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    [Binding]
    public class BuyWithBucksWindowViewModel : WindowViewModel
    {
        private bool showCancel;
        private int fitBucksAmount;
        private Action onConfirm;
        private Action onCancel;
        /// <summary>
        /// Starts as a view model over ItemPrice.Default, so bindings have a price object to read
        /// before one is assigned.
        /// </summary>
        private ItemPriceViewModel price = new ItemPriceViewModel(Logic.Shop.Items.ItemPrice.Default);
        private string header = string.Empty;
        private string message = string.Empty;

        [Binding]
        public ItemPriceViewModel Price
        {
            get { return price; }
            set
            {
                // The static Equals accepts null on either side, so assigning null or replacing a
                // null price does not throw.
                if (Equals(price, value))
                {
                    return;
                }

                price = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string Header
        {
            get { return header; }
            set
            {
                if (string.Equals(header, value))
                {
                    return;
                }

                header = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string Message
        {
            get { return message; }
            set
            {
                if (string.Equals(message, value))
                {
                    return;
                }

                message = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowCancel
        {
            get { return showCancel; }
            set
            {
                if (showCancel == value)
                {
                    return;
                }

                showCancel = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int FitBucksAmount
        {
            get { return fitBucksAmount; }
            set
            {
                if (fitBucksAmount == value)
                {
                    return;
                }

                fitBucksAmount = value;
                OnPropertyChanged();
            }
        }

        public Action OnConfirm
        {
            get { return onConfirm; }
            set
            {
                // Delegates compare equal when they have the same target and method list, so
                // assigning the same callback again raises no notification.
                if (Equals(onConfirm, value))
                {
                    return;
                }

                onConfirm = value;
                OnPropertyChanged();
            }
        }

        public Action OnCancel
        {
            get { return onCancel; }
            set
            {
                if (Equals(onCancel, value))
                {
                    return;
                }

                onCancel = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public void Confirm()
        {
            // A null callback is skipped, but ReadyToClose still runs, so the window closes even
            // when nothing was wired.
            OnConfirm?.Invoke();
            ReadyToClose();
        }

        [Binding]
        public void Cancel()
        {
            OnCancel?.Invoke();
            ReadyToClose();
        }
    }
}
