/*
 * Builds the list of reward view models shown for a quest and publishes it through the bound
 * Rewards list. SetRewards assembles the entries in a fixed order and applies the serialized
 * format strings and bonus color to each one. It then replaces the list contents with one clear
 * and one add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityWeld.Binding;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.View.UI
{
    [Binding]
    public class QuestRewardView : UIGenericMonoBehaviour
    {
        [SerializeField] protected string noBonusFormatString;
        [SerializeField] protected string singleBonusFormatString;
        [SerializeField] protected string rangeBonusFormatString;
        [SerializeField] protected Color bonusColor;

        [Binding]
        public UnityWeld.Binding.ObservableList<QuestRewardViewModel> Rewards { get; set; } = new UnityWeld.Binding.ObservableList<QuestRewardViewModel>();

        public void SetRewards(QuestRewards rewards, bool shouldBecomeSportsman)
        {
            var newRewards = new List<QuestRewardViewModel>();

            // When the quest makes the player a sportsman, that reward leads the list and coin
            // rewards are left out.
            if (shouldBecomeSportsman)
            {
                newRewards.Add(new BecomeSportsmanRewardViewModel());
            }

            // Currency rewards are ordered by descending CurrencyType value.
            foreach (var reward in rewards.RewardItems.OfType<CurrencyQuestRewardItem>().OrderByDescending(item => item.BaseReward.Type))
            {
                if (shouldBecomeSportsman && reward.BaseReward.Type == CurrencyType.Coins)
                {
                    continue;
                }
            
                newRewards.Add(new CurrencyRewardViewModel(reward));
            }

            if (rewards.experience != null)
            {
                newRewards.Add(new ExpRewardViewModel(rewards.experience));
            }
        
            foreach (var reward in rewards.RewardItems.OfType<ResourceQuestRewardItem>())
            {
                newRewards.Add(new ResourceRewardViewModel(reward));
            }
            
            // Every view model gets the same format strings and color, which
            // CurrencyRewardViewModel uses to build its amount text.
            foreach (var reward in newRewards)
            {
                reward.NoBonusFormatString = noBonusFormatString;
                reward.RangeBonusFormatString = rangeBonusFormatString;
                reward.SingleBonusFormatString = singleBonusFormatString;
                reward.BonusColor = bonusColor;
            }

            // Rewards is changed only after the new list is fully built.
            Rewards.Clear();
            Rewards.AddRange(newRewards);
        }
    }
}
