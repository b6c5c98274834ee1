using System.Threading.Tasks;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.PlayerProfile;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Common.SkipLogic.Strategies
{
    /// <summary>
    /// A skip is free with FreeSkipThreshold seconds left or less; above that it costs
    /// SkipCostPerMinute FitBucks per minute left, rounded up (10 minutes at 0.5 cost 5). The whole
    /// time is skipped once the cost is paid. DisabledSkipSettings (or none) refuse the skip.
    /// </summary>
    public class DefaultSkipStrategy : ISkipStrategy
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        public SkipMode GetSkipMode(ISkipSettings settings, float timeLeft)
        {
            return IsDisabled(settings) ? SkipMode.Disabled : SkipMode.CostOrFree;
        }

        public Cost GetSkipCost(ISkipSettings settings, float timeLeft)
        {
            if (IsDisabled(settings))
                return null;

            if (timeLeft <= settings.FreeSkipThreshold)
                return new Cost(Cost.CostType.BucksOnly, 0);

            int bucks = Mathf.CeilToInt(timeLeft / 60f * settings.SkipCostPerMinute);
            return new Cost(Cost.CostType.BucksOnly, bucks);
        }

        public Task<SkipResult> TrySkipAsync(ISkipSettings settings, float timeLeft, string contextTag)
        {
            if (GetSkipMode(settings, timeLeft) != SkipMode.CostOrFree)
                return Task.FromResult(SkipResult.DidntStart);

            Cost cost = GetSkipCost(settings, timeLeft);
            if (cost.value <= 0)
                return Task.FromResult(SkipResult.Skipped);

            // SpendMoney reports the missing money itself when the player cannot pay.
            bool paid = PlayerProfile.SpendMoney(cost.ToItemPrice(), new MoneyInfo("Skip", contextTag));
            return Task.FromResult(paid ? SkipResult.Skipped : SkipResult.Failed);
        }

        private static bool IsDisabled(ISkipSettings settings)
        {
            return settings == null || settings is DisabledSkipSettings;
        }
    }
}
