/*
 * Exposes a DialogRequest to UnityWeld bindings. Every bound property reads straight from the
 * current request, so assigning Request is the only way the shown content changes, and its setter
 * raises a notification for each derived property. Confirm and Cancel record that a choice was
 * made, run the matching callback and pass ReadyToClose to ExecuteInNextFrame. ModalDialogWindow
 * reads ActionChosen when the window closes to decide whether to fire cancel itself.
 */
using System;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    [Binding]
    public class ModalDialogViewModel : WindowViewModel
    {
        private Action onConfirm;
        private Action onCancel;
        private bool actionChosen;
        /// <summary>
        /// Starting from DialogRequest.Default gives the getters a request to read before one is
        /// assigned.
        /// </summary>
        private DialogRequest request = DialogRequest.Default;

        [Binding]
        public string Header => Request.Header;

        [Binding]
        public string Message => Request.Message;
        
        [Binding]
        public bool ShowCancel => Request.ShowCancel;
        
        [Binding]
        public Sprite Icon => Request.Icon;
        
        /// <summary>
        /// ShowOutline mirrors ShowFloorBrush, so the outline appears exactly when the floor brush
        /// does.
        /// </summary>
        [Binding]
        public bool ShowOutline => Request.ShowFloorBrush;

        [Binding]
        public bool ShowFloorBrush => Request.ShowFloorBrush;
        
        /// <summary>
        /// A new ItemPriceViewModel is built on every read. A null price falls back to
        /// ItemPrice.Default for display, while HasPrice reports false.
        /// </summary>
        [Binding]
        public ItemPriceViewModel Price => new ItemPriceViewModel(Request.Price ?? ItemPrice.Default);

        [Binding]
        public bool HasPrice => Request.Price != null;
        
        [Binding]
        public string ConfirmText => Request.ConfirmText;
        
        public Action OnConfirm
        {
            get { return onConfirm; }
            set
            {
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
        
        public bool ActionChosen
        {
            get { return actionChosen; }
            private set
            {
                if (actionChosen == value)
                {
                    return;
                }

                actionChosen = value;
                OnPropertyChanged();
            }
        }

        public DialogRequest Request
        {
            get { return request; }
            set
            {
                if (Equals(request, value))
                {
                    return;
                }

                request = value;
                // The bound properties have no fields of their own, so each must be notified here
                // by name or the view keeps showing the old request.
                OnPropertyChanged(nameof(Header));
                OnPropertyChanged(nameof(Message));
                OnPropertyChanged(nameof(ShowCancel));
                OnPropertyChanged(nameof(Icon));
                OnPropertyChanged(nameof(ShowOutline));
                OnPropertyChanged(nameof(ShowFloorBrush));
                OnPropertyChanged(nameof(Price));
                OnPropertyChanged(nameof(HasPrice));
                OnPropertyChanged(nameof(ConfirmText));
                OnPropertyChanged(nameof(Request));
            }
        }

        [Binding]
        public void Confirm()
        {
            // ActionChosen is set before the callback runs, so closing the window afterwards does
            // not also fire OnCancel.
            ActionChosen = true;
            OnConfirm?.Invoke();
            this.ExecuteInNextFrame(ReadyToClose);
        }

        [Binding]
        public void Cancel()
        {
            ActionChosen = true;
            OnCancel?.Invoke();
            this.ExecuteInNextFrame(ReadyToClose);
        }
    }
}
