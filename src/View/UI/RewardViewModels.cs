/*
 * Wraps quest reward items as UnityWeld binding sources. Each [Binding] property is computed on
 * every read from the wrapped reward: the icon comes from shared assets, and the amount is display
 * text. The format strings and the bonus colour are inherited from QuestRewardViewModel.
 */
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Storables;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Experience reward entry: the experience icon and the amount with its bonus.
    /// </summary>
    [Binding]
    public class ExpRewardViewModel : QuestRewardViewModel
    {
        private readonly ExpQuestRewardItem reward;

        public ExpRewardViewModel(ExpQuestRewardItem reward)
        {
            this.reward = reward;
        }

        [Binding]
        public Sprite Icon => SingletonResource<GUICollections>.instance.GetSpriteExp();

        [Binding]
        public string Amount => reward.ToString(NoBonusFormatString, SingleBonusFormatString, RangeBonusFormatString, BonusColor.ToRGBHex());
    }

    /// <summary>
    /// Resource reward entry: the resource's icon and amount.
    /// </summary>
    [Binding]
    public class ResourceRewardViewModel : QuestRewardViewModel
    {
        private readonly ResourceQuestRewardItem reward;

        public ResourceRewardViewModel(ResourceQuestRewardItem reward)
        {
            this.reward = reward;
        }

        [Binding]
        public Sprite Icon => reward.resource.GetIcon();

        /// <summary>
        /// Formats baseReward alone with the no-bonus string, unlike the experience entry, which
        /// hands all the format strings to its reward.
        /// </summary>
        [Binding]
        public string Amount => string.Format(NoBonusFormatString, reward.baseReward);
    }
}
