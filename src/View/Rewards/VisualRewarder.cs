/*
 * Forwards each reward visual request to the scene's VisualRewarderView, which Init, marked
 * PostConstruct, looks up once.
 */
using UnityEngine;
using GalraLio.MyGym.Logic.Rewards;

namespace GalraLio.MyGym.View.Rewards {
    public class VisualRewarder : IVisualRewarder {
        public VisualRewarder() { }

        private VisualRewarderView view;

        /// <summary>
        /// Must run before any other method; if no view is found, view stays null.
        /// </summary>
        [PostConstruct]
        public void Init() {
            view = Object.FindObjectOfType<VisualRewarderView>();
        }

        public void GiveRewardWithParticles(RewardOptions options) {
            view.GiveRewardWithParticles(options);
        }

        public void ShowRewardsPopup(Vector3 position, params Reward[] rewards) {
            view.ShowRewardsPopup(position, rewards);
        }

        public void ShowParticlesExplosion(Reward reward, Vector3 position) {
            view.ShowParticlesExplosion(reward, position);
        }

        public RewardVisualOptions PrepareVisualOptionsFor(Reward reward) {
            return view.PrepareVisualOptionsFor(reward);
        }
    }
}
