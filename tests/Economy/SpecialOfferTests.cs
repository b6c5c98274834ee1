/*
 * Checks the starter offer of a level-5 game. The start's recorded taps must include closing the
 * special offer. The one generic SpecialOffer must be starter_pack, expiring about two days from
 * the game clock. Its HUD button opens the offer view, whose Buy raises TryToBuyInAppItem with the
 * in-app id offer_starter_pack.
 */
using System;
using System.Linq;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows.Offers;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class SpecialOfferTests
    {
        [Fact]
        public void The_starter_offer_is_on_for_two_days_and_its_button_opens_it_for_purchase()
        {
            using (var game = new StartedGame(level: 5))
            {
                // offers_starter: met at the first start, on for 2 days; the start showed it once.
                Assert.Contains("closes the special offer", game.Host.Player.Taps);
                var offer = game.Get<IOffersProvider>().GetAvailableOffersByType(OfferType.Generic).OfType<SpecialOffer>().Single();
                Assert.Equal("starter_pack", offer.Id);
                // The time left is measured against IDateTime.Now, the game's own clock. The
                // one-minute slack covers the time the start took.
                var left = offer.Info.Limit.ExpirationTime - game.Get<IDateTime>().Now;
                Assert.InRange(left, TimeSpan.FromDays(2) - TimeSpan.FromMinutes(1), TimeSpan.FromDays(2));

                var button = game.Gui.hud.Get<SpecialOfferHudButton>();
                // The HUD button becomes active only after the game runs for a while, so the test
                // waits for it before clicking.
                Assert.True(game.RunUntil(() => button.gameObject.activeSelf));
                button.GetComponent<Button>().onClick.Invoke();
                OfferViewModel view = null;
                Assert.True(game.RunUntil(() => (view = Object.FindObjectOfType<OfferViewModel>()) != null));
                InAppItem asked = null;
                // Listening on the signal captures the item that Buy asks for, which the final
                // check compares.
                game.Get<TryToBuyInAppItem>().AddListener(item => asked = item);
                view.Buy();

                Assert.Equal("offer_starter_pack", asked.InAppId);
            }
        }
    }
}
