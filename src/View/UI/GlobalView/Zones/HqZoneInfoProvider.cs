/*
 * Shows the HQ sign as a short sign named with a fixed string. It adds an achievement icon when
 * any task is completed but unclaimed, and a click asks for the HQ window through the request
 * signal.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Achievements.Facade;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.GlobalView.Zones
{
    public class HqZoneInfoProvider : ZoneInfoProvider
    {
        [Inject]
        public LogicRankAchievements Achievements { get; set; }

        public override string Name => "HQ";
        public override bool NeedShortSign => true;
        protected override IEnumerable<Sprite> GetStatusIcons()
        {
            // Yields one icon however many tasks qualify.
            if (Achievements.tasks.Count(t => t.completed && !t.claimed) > 0)
            {
                yield return Icons.GlobalView.GotAchievements;
            }
        }

        public override void OnSignClicked()
        {
            var windowType = new WindowTypes.HQ();
            WindowRequestSignal.Dispatch(windowType);
        }
    }
}
