using System.Collections.Generic;

namespace GalraLio.MyGym.Logic.Rewards
{
    /// <summary>
    /// Gives rewards to the player, with or without flying particles.
    /// </summary>
    public interface IRewarder
    {
        void GiveReward(Reward reward);

        void GiveReward(RewardOptions rewardOptions);

        void GiveRewards(params Reward[] rewards);

        void GiveRewards(List<RewardOptions> rewards);
    }
}
