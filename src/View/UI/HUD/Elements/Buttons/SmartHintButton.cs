using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
    /// <summary>
    /// A HUD hint that pops up by itself when the game finds something worth pointing at and goes
    /// away when tapped or no longer useful. Subclasses subscribe to what they watch once
    /// injected, fill the hint in Init just before it shows, and act in OnClick.
    /// </summary>
    public abstract class SmartHintButton : strange.extensions.mediation.impl.View
    {
        [SerializeField] protected GameObject hint;
        [SerializeField] protected Button button;

        protected bool IsShown { get; private set; }

        protected override void Start()
        {
            base.Start();
            button.onClick.AddListener(() =>
            {
                OnClick();
                TryHide();
            });
            hint.SetActive(false);
            Subscribe();
        }

        protected override void OnDestroy()
        {
            Unsubscribe();
            base.OnDestroy();
        }

        public abstract void OnClick();

        protected abstract void Subscribe();

        protected abstract void Unsubscribe();

        protected abstract void Init();

        protected void TryShow()
        {
            if (IsShown)
                return;

            IsShown = true;
            Init();
            hint.SetActive(true);
        }

        protected void TryHide()
        {
            if (!IsShown)
                return;

            IsShown = false;
            hint.SetActive(false);
        }
    }
}
