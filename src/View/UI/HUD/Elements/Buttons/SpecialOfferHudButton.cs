/*
 * HUD button for one configured offer type, enabled while any offer of that type is available. It
 * shows a countdown and opens the offers window filtered to that type. State changes for that type
 * ask the HUD to refresh, and the offer whose timer is shown is picked again each time the element
 * is shown.
 */
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.View.UI.Windows.Offers;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    [UnityWeld.Binding.Binding]
    public class SpecialOfferHudButton : HudButton {
        [SerializeField]
        [EditorAssigned]
        protected Text timer;

        [SerializeField]
        [EditorAssigned]
        protected OfferType type;

        
        [Inject]
        public IOffersProvider SpecialOffers { get; set; }

        [Inject]
        public SpecialOfferStateChanged SpecialOfferStateChanged { get; set; }

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        [Inject]
        public IDateTime DateTime { get; set; }

        protected override bool CanBeEnabled {
            get {
                return SpecialOffers.GetAvailableOffersByType(type).Any();
            }
        }
        private bool elementShown;
        private SpecialOffer info;

        protected override void Start() {
            base.Start();
            SpecialOfferStateChanged.AddListener(OnOfferStateChanged);
        }

        protected override void OnElementShown(bool value) {
            base.OnElementShown(value);
            elementShown = value;
            if (value) {
                UpdateOffer();
            }
        }

        private void UpdateOffer() {
            // Takes the first available offer of the type that is a SpecialOffer; if there is
            // none, info is null and the timer is not updated. This choice holds until the next
            // show.
            info = SpecialOffers.GetAvailableOffersByType(type).OfType<SpecialOffer>().FirstOrDefault();
        }

        private void OnOfferStateChanged(SpecialOfferBase specialOffer, SpecialOfferState specialOfferState) {
            // Changes to offers of other types are ignored.
            if (specialOffer.Type == type) {
                Hud?.RequestUpdateHUD();
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            SpecialOfferStateChanged?.RemoveListener(OnOfferStateChanged);
        }

        protected override void OnClick()
		{
            // The options list only this button's type, so the window opens on its offers.
            WindowWithOptionsRequest.Dispatch(new SpecialOffers(), new SpecialOffersWindowOptions {Offers = new[]{type}});
        }

		[UsedImplicitly]
        protected void Update() {
            if (elementShown && info != null)  {
                // Remaining time is measured with the injected clock; an offer that expires 30
                // minutes from now yields a 30-minute span to format.
                timer.text = PrintHelper.ToShortTimeString(info.Info.Limit.ExpirationTime - DateTime.Now);
            }
        }
    }
}
