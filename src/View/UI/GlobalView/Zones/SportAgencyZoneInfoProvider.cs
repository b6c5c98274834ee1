/*
 * Sport-agency zone info. Availability comes from the agency logic, with no timed process, so a
 * pending agency shows the locked template. One coins icon is yielded per completed sell slot, and
 * a click forwards to the scene's SportAgencyOpener.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Data.SportAgency;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Presentation.Openers;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.GlobalView.Zones
{
    public class SportAgencyZoneInfoProvider : UnblockableZoneInfoProvider
    {
        [Inject]
        public LogicSportAgency SportAgency { get; set; }

        public override bool NeedShortSign => true;
        protected override string ZoneNameKey => "sportAgencyHeader";
        protected override CanUseFeatureResult FeatureAvailable => SportAgency.CanUseMyFeature;
        protected override Logic.Common.SkipLogic.ITimedProcess TimedProcess => null;

        protected override IEnumerable<Sprite> GetStatusIcons()
        {
            foreach (var sellSlot in SportAgency.slotsSell)
            {
                if (sellSlot.complete)
                {
                    yield return Icons.GlobalView.CoinsRewardAvailable;
                }
            }
        }

        public override void OnSignClicked()
        {
            // Uses the first SportAgencyOpener found in the scene.
            Object.FindObjectOfType<SportAgencyOpener>().TryClick();
        }
    }
}
