/*
 * HUD counter for one currency. It listens for account changes in that currency and animates its
 * text from the shown value to the new one. It can stay hidden until the currency counts as
 * discovered, meaning some of it has been spent or is held.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Counters
{
    public class HudCurrencyCounter : HudElement
    {
        [Inject]
        public ILogicPlayerProfile PlayerProfile { get; set; }

        [Inject]
        public AccountValueChanged AccountValueChanged { get; set; }

        [SerializeField]
        [EditorAssigned]
        protected CurrencyType currency;

        [SerializeField]
        [EditorAssigned]
        private bool showOnlyWhenDiscovered;

        private Text counter;
        private int value;
        private bool alreadyDiscovered;

        protected override bool CanBeEnabled => 
            !showOnlyWhenDiscovered || alreadyDiscovered;

        public CurrencyType Currency => currency;

        protected override void Awake() => 
            counter = GetComponentInChildren<Text>();

        protected override void Start()
        {
            base.Start();
            AccountValueChanged?.AddListener(OnAccountChanged);
        }

        private void OnAccountChanged(AccountChangedArgs accountChanged)
        {
            (CurrencyType type, int newValue) = accountChanged;    
            if (type != currency) return;
            alreadyDiscovered = accountChanged.TotalSpent > 0 || accountChanged.Value > 0;
            // An inactive counter re-checks its show rule, so it can appear on the first change
            // that marks the currency as discovered.
            if (!gameObject.activeSelf) TryShow(CanBeEnabled);
            // Initialization sets the text directly, without animation.
            if (accountChanged.IsInitialization)
            {
                counter.text = newValue.ToStringAbbreviation();
                value = newValue;
                return;
            }
            // Gains above 3 tween for 1.1 seconds, while smaller gains and all decreases tween for
            // 0.2. For example, 10 to 20 takes 1.1, and 10 to 12 or 20 to 5 takes 0.2.
            float duration = newValue - value > 3 ? 1.1f : 0.2f;
            // Cancels any tween still running on this object so that two tweens do not write the
            // text at the same time.
            LeanTween.cancel(gameObject);
            LeanTween.value(gameObject, val =>
                {
                    value = (int) val;
                    counter.text = value.ToStringAbbreviation();
                }, value, newValue, duration)
                .setEase(LeanTweenType.easeOutQuint)
                .setOnComplete(() => counter.text = newValue.ToStringAbbreviation());
            value = newValue;
            counter.text = newValue.ToStringAbbreviation();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            AccountValueChanged?.RemoveListener(OnAccountChanged);
        }
    }
}
