using GalraLio.MyGym.Logic.Rewards;
using UnityEngine;

namespace GalraLio.MyGym.View.Rewards
{
    /// <summary>
    /// Shows rewards on screen: particles flying to their counters, explosions and the summary
    /// popup.
    /// </summary>
    public interface IVisualRewarder
    {
        /// <summary>
        /// The particles fly and the reward is given when they arrive.
        /// </summary>
        void GiveRewardWithParticles(RewardOptions options);

        void ShowRewardsPopup(Vector3 position, params Reward[] rewards);

        void ShowParticlesExplosion(Reward reward, Vector3 position);

        RewardVisualOptions PrepareVisualOptionsFor(Reward reward);
    }

    /// <summary>
    /// How a reward is drawn: its icon and its amount text.
    /// </summary>
    public class RewardVisualOptions
    {
        public Sprite Icon { get; set; }

        public string AmountText { get; set; }
    }
}
