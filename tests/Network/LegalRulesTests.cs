using System.Collections.Generic;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Legal.Views;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using Xunit;

namespace MyGym.Tests.Network
{
    // The terms of use and the consent to process personal data (the legal check of the start
    // sequence, and the consent a social sign-in asks for).
    [Collection(NetworkGameCollection.Name)]
    public class LegalRulesTests
    {
        [Fact]
        public void The_terms_and_the_consent_are_asked_for_once_and_then_remembered()
        {
            using (var game = new NetworkGame())
            {
                // A first launch: a new save, then the component is started as the game starts it.
                var legal = game.Get<IUserLegal>();
                ((IPersistent<LegalSaveModel>) legal).InitDefaultData();
                ((LogicComponent) legal).Prepare();

                // The player accepts whatever the legal windows ask.
                var asked = new List<WindowType>();
                game.Get<WindowWithOptionsRequest>().AddListener((type, options) =>
                {
                    asked.Add(type);
                    (options as TermsOfUseWindowOptions)?.OnAccepted();
                    (options as ConsentWindowOptions)?.ResultCallback(false, true);
                });

                // CheckLegalIssuesCommand at start.
                Assert.True(game.Wait(legal.PerformStartupCheck()));
                Assert.Equal(new WindowType[] { new TermsOfUse(), new LegalConsent() }, asked);
                Assert.True(legal.HasGivenConsentToProcessPersonalData);

                // A social sign-in and the next start ask nothing more.
                Assert.True(game.Wait(legal.TryGetConsentToProcessPersonalDataAsync()));
                Assert.True(game.Wait(legal.PerformStartupCheck()));
                Assert.Equal(2, asked.Count);
            }
        }
    }
}
