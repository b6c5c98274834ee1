using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.View.Rewards
{
    /// <summary>
    /// Shows rewards being given: icons that fly from a screen point to the counter that takes
    /// that reward (the reward is given when the last one lands, or at once when no counter takes
    /// it), a pop-up listing rewards, and a particles burst in the world.
    /// </summary>
    public class VisualRewarderView : MonoBehaviour
    {
        [SerializeField] protected FlyingRewardItem flyingItemPrefab;
        [SerializeField] protected int flyingItemsCount = 5;
        [SerializeField] protected RewardsPopUp popUpPrefab;
        [SerializeField] protected float popUpShowTime = 1f;
        [SerializeField] protected GameObject explosionPrefab;
        [SerializeField] protected float explosionLifeTime = 2f;
        [SerializeField] protected Sprite styleIcon;

        private RewardGoal[] goals;

        protected void Awake()
        {
            goals = GetComponentsInChildren<RewardGoal>(true);
            foreach (var goal in goals)
                goal.Init();
        }

        public void GiveRewardWithParticles(RewardOptions options)
        {
            var reward = options.Reward;
            var goal = goals.FirstOrDefault(candidate => candidate.CanAccept(reward));
            if (goal == null)
            {
                reward.Give();
                return;
            }

            goal.OnAnimationStart();
            var icon = PrepareVisualOptionsFor(reward).Icon;
            for (int i = 0; i < flyingItemsCount; i++)
            {
                var item = Instantiate(flyingItemPrefab, transform);
                item.transform.position = options.Particles.Position;
                item.SetSprite(icon);
                item.Init(goal, i);
                if (i == flyingItemsCount - 1)
                    item.GiveRewardOnComplete(reward);
                item.Go();
            }
        }

        public void ShowRewardsPopup(Vector3 position, Reward[] rewards)
        {
            var popUp = Instantiate(popUpPrefab, transform);
            popUp.transform.position = position;
            popUp.Init(rewards.Select(reward => new KeyValuePair<Reward, RewardVisualOptions>(reward, PrepareVisualOptionsFor(reward))).ToList());
            // A popup gone with its scene (a gym reloaded meanwhile) has nothing left to hide.
            DOVirtual.DelayedCall(popUpShowTime, () =>
            {
                if (popUp != null) popUp.Hide(() => Destroy(popUp.gameObject));
            });
        }

        public void ShowParticlesExplosion(Reward reward, Vector3 position)
        {
            var explosion = Instantiate(explosionPrefab, position, Quaternion.identity);
            Destroy(explosion, explosionLifeTime);
        }

        /// <summary>The icon of the reward's kind and its amount.</summary>
        public RewardVisualOptions PrepareVisualOptionsFor(Reward reward)
        {
            return new RewardVisualOptions
            {
                Icon = IconOf(reward),
                AmountText = reward.Amount.ToString()
            };
        }

        private Sprite IconOf(Reward reward)
        {
            switch (reward.Type)
            {
                case RewardType.Currency:
                    return Icons.Currencies.IconByType(((CurrencyReward) reward).CurrencyType);
                case RewardType.Exp:
                    return SingletonResource<GUICollections>.instance.GetSpriteExp();
                case RewardType.Resources:
                    return ((ResourcesReward) reward).Resource.GetIcon();
                default:
                    return styleIcon;
            }
        }
    }
}
