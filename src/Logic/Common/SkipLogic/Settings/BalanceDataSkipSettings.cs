using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Logic.Common.SkipLogic.Settings
{
    /// <summary>
    /// Skip settings of a kind of process, as the balance config gives them.
    /// </summary>
    public class BalanceDataSkipSettings : ISkipSettings
    {
        private readonly SkipSettingsBalance balance;

        public BalanceDataSkipSettings(SkipSettingsBalance balance)
        {
            this.balance = balance;
        }

        public float SkipCostPerMinute => balance.skipCostPerMinute;

        public float FreeSkipThreshold => balance.freeSkipThreshold;

        public float SkipRatio => balance.skipRatio;
    }
}
