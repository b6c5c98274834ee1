using GalraLio.MyGym.Core.Legal.Views;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The event binding of the terms of use and settings windows (made in the editor): the view
    /// model's LegalTextRequested (the terms of use or the privacy policy) shows the text in the
    /// window's LegalTextPopUpViewModel.
    /// </summary>
    public sealed class LegalTextBinding : MonoBehaviour
    {
        private void Awake()
        {
            var popup = GetComponentInChildren<LegalTextPopUpViewModel>(true);
            var terms = GetComponent<TermsOfUseWindowViewModel>();
            if (terms != null) terms.LegalTextRequested += popup.ShowText;
            var settings = GetComponent<SettingsWindowViewModel>();
            if (settings != null) settings.LegalTextRequested += popup.ShowText;
        }
    }
}
