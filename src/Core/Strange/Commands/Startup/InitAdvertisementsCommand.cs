/*
 * Prepares the advertisements singleton at startup. It sets the player's level and the count of
 * past in-app purchases, then initializes it with the saved ad data and the personal-data consent
 * flag. Finally it reports the same purchase count to analytics. Nothing happens when no
 * advertisements instance exists or when the game is not in main mode.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Shop.Facade;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitAdvertisementsCommand : Command
    {
        [Inject]
        public IInjectionBinder Binder { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Core.Game Game { get; set; }
        [Inject]
        public IAnalytics Analytics { get; set; }
        [Inject]
        public IUserLegal UserLegal { get; set; }
        [Inject]
        public InAppPurchasesProcessor PurchasesProcessor { get; set; }
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        
        public override void Execute()
        {
            // Both early returns skip every step below, including the analytics purchase count.
            if (Advertisements.Advertisements.instance == null)
                return;

            if (!Game.IsInMainMode)
                return;

            // The level and purchase-count setup calls run before Init. All values come from the
            // injected profile and purchase data.
            Advertisements.Advertisements.instance.SetupCurLevel(PlayerProfile.level);
            Advertisements.Advertisements.instance.SetupInAppsCount(PurchasesProcessor.persistentData.PurchaseHistory.Count);
            Advertisements.Advertisements.instance.Init(PlayerProfile.adverticementsData, UserLegal.HasGivenConsentToProcessPersonalData);
            Analytics.SetInAppsCount(PurchasesProcessor.persistentData.PurchaseHistory.Count);
        }
    }
}
