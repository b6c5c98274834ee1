/*
 * Bound view model for the consent window. Turning on the under-16 flag hides the accept option
 * and swaps the refuse text. Either button reports (IsUnder16, choice) through the callback and
 * then closes the window.
 */
using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityWeld.Binding;

namespace GalraLio.MyGym.Core.Legal.Views
{
    [Binding]
    public class ConsentWindowViewModel : WindowViewModel
    {
        private bool isUnder16;

        [Binding]
        public bool IsUnder16
        {
            get => isUnder16;
            set
            {
                if (isUnder16 == value) return;
                isUnder16 = value;
                // AcceptOptionAvailable and NoText are derived from this flag, so their bindings
                // are notified along with it.
                OnPropertyChanged(nameof(AcceptOptionAvailable));
                OnPropertyChanged(nameof(NoText));
                OnPropertyChanged(nameof(IsUnder16));
            }
        }

        [Binding]
        public bool AcceptOptionAvailable => !IsUnder16;

        [Binding]
        public string NoText => IsUnder16 ? Loc.Get("WeCanNotCollect") : Loc.Get("RefuseToProvide");

        private Action<bool, bool> callback;

        public Action<bool, bool> Callback
        {
            get => callback;
            set
            {
                if (Equals(callback, value)) return;
                callback = value;
                OnPropertyChanged(nameof(Callback));
            }
        }

        [Binding]
        public void OnAcceptChosen()
        {
            // When no callback was set, the choice is dropped, but the window still closes.
            Callback?.Invoke(IsUnder16, true);
            ReadyToClose();
        }

        [Binding]
        public void OnRefuseChosen()
        {
            Callback?.Invoke(IsUnder16, false);
            ReadyToClose();
        }
    }
}
