/*
 * Hands out rewards by turning every call form into a list of RewardOptions for the list overload.
 * For each entry, it injects the reward's dependencies and then gives it. A reward without
 * particles is given directly. A reward with particles goes to the visual rewarder, plus an
 * explosion if one is enabled. One popup then lists all rewards with particles, placed at the
 * first such entry's particle position.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using GalraLio.MyGym.View.Rewards;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Rewards
{
	public class Rewarder : IRewarder
	{
		[Inject] public IVisualRewarder VisualRewarder { get; set; }
		[Inject] public IInjectionBinder Binder { get; set; }

		public void GiveReward(Reward reward)
		{
			var rewards = new List<RewardOptions>
			{
				new RewardOptions
				{
					Reward = reward
				}
			};
			GiveRewards(rewards);
		}

		public void GiveReward(RewardOptions rewardOptions)
		{
			var rewards = new List<RewardOptions>{rewardOptions};
			GiveRewards(rewards);
		}

		public void GiveRewards(params Reward[] rewards)
		{
			// Bare rewards get default options, so particles and explosion are both active at the
			// current mouse position.
			GiveRewards(rewards.Select(reward => new RewardOptions {Reward = reward}).ToList());
		}

		public void GiveRewards(List<RewardOptions> rewards)
		{
			foreach (var rewardOptions in rewards)
			{
				// Injection must come first because the reward types use their injected properties
				// when given.
				Binder.injector.Inject(rewardOptions.Reward);
				GiveSingleReward(rewardOptions);
			}

			var optionsActivatedParticles = rewards.Where(options => options.Particles.Activated).ToList();
			if (optionsActivatedParticles.Any())
			{
				VisualRewarder.ShowRewardsPopup(optionsActivatedParticles.First().Particles.Position,
					optionsActivatedParticles.Select(options => options.Reward).ToArray());
			}
		}

		private void GiveSingleReward(RewardOptions rewardOptions)
		{
			var reward = rewardOptions.Reward;
			if (!rewardOptions.Particles.Activated)
			{
				reward.Give();
				return;
			}

			VisualRewarder.GiveRewardWithParticles(rewardOptions);
			if (rewardOptions.Explosion.Activated)
			{
				VisualRewarder.ShowParticlesExplosion(reward, rewardOptions.Explosion.Position);
			}
		}
	}
}
