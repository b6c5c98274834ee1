/*
 * Popup that shows a localized title and a legal text, fading its CanvasGroup in and out. It
 * starts invisible and does not receive raycasts. ShowText fades it in, turns on raycasts for the
 * cached child Graphics and resets the scroll, while Ok reverses the fade and the raycasts. Awake
 * must run before ShowText, because it caches the CanvasGroup and the graphics.
 */
using System.ComponentModel;
using JetBrains.Annotations;
using GalraLio.MyGym.Data;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace GalraLio.MyGym.Core.Legal.Views
{
    [Binding]
    [RequireComponent(typeof(CanvasGroup))]
    public class LegalTextPopUpViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        private string title;

        [Binding]
        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, System.StringComparison.Ordinal)) return;
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string text;

        [Binding]
        public string Text
        {
            get => text;
            set
            {
                if (string.Equals(text, value, System.StringComparison.Ordinal)) return;
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// Reset to 1 on every ShowText, so each text opens at the same scroll position.
        /// </summary>
        private float scrollPos = 1f;

        [Binding]
        public float ScrollPos
        {
            get => scrollPos;
            set
            {
                if (scrollPos == value) return;
                scrollPos = value;
                OnPropertyChanged(nameof(ScrollPos));
            }
        }

        private CanvasGroup cg;
        private Graphic[] graphics;

        [UsedImplicitly]
        public void Awake()
        {
            cg = GetComponent<CanvasGroup>();
            cg.alpha = 0f;

            // The children are collected only once, so Graphics added later keep their own raycast
            // setting.
            graphics = GetComponentsInChildren<Graphic>();
            SwitchRaycastTargets(false);
        }

        [Binding]
        public void ShowText(string title, string text)
        {
            cg.FadeIn(0.3f);
            // Only the title goes through Loc.Get; the text is shown exactly as given.
            Title = Loc.Get(title);
            Text = text;
            SwitchRaycastTargets(true);
            ScrollPos = 1f;
        }

        [Binding]
        public void Ok()
        {
            cg.FadeOut(0.3f);
            SwitchRaycastTargets(false);
        }

        private void SwitchRaycastTargets(bool value)
        {
            foreach (var g in graphics)
                g.raycastTarget = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first keeps an unsubscribe between the null check and the call
            // from causing a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
