using System.Linq;
using GalraLio.MyGym.Core.Legal;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Network
{
    // The terms of use and the consent to process personal data (the legal check of the start
    // sequence, and the consent a social sign-in asks for).
    [Collection(EngineCollection.Name)]
    public class LegalRulesTests
    {
        [Fact]
        public void The_terms_and_the_consent_are_asked_for_once_and_then_remembered()
        {
            using (var game = new StartedGame())
            {
                // The first start stopped at the terms, then at the consent; the player accepted both.
                Assert.Equal(new[] { "accepts the terms of use", "accepts the processing of personal data" }, game.Host.Player.Taps.Take(2));
                var legal = game.Get<IUserLegal>();
                Assert.True(legal.HasGivenConsentToProcessPersonalData);

                // A social sign-in asks nothing more.
                Assert.True(game.Wait(legal.TryGetConsentToProcessPersonalDataAsync()));

                // Nor does the next start.
                game.Restart();
                Assert.DoesNotContain("accepts the terms of use", game.Host.Player.Taps);
                Assert.DoesNotContain("accepts the processing of personal data", game.Host.Player.Taps);
                Assert.True(game.Get<IUserLegal>().HasGivenConsentToProcessPersonalData);
            }
        }
    }
}
