/*
 * Defines the bindable reward view models: a base that carries the format strings and bonus color
 * set by QuestRewardView, an empty sportsman entry, and a currency entry that derives its icon and
 * amount text from the wrapped reward item.
 */
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Currencies;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI
{
    [Binding]
    public abstract class QuestRewardViewModel
    {
        public string NoBonusFormatString { get; set; }
        public string SingleBonusFormatString { get; set; }
        public string RangeBonusFormatString { get; set; }
        public Color BonusColor { get; set; }
    }

    [Binding]
    public class BecomeSportsmanRewardViewModel : QuestRewardViewModel
    {
    }

    [Binding]
    public class CurrencyRewardViewModel : QuestRewardViewModel
    {
        private CurrencyQuestRewardItem Reward { get; set; }
    
        public CurrencyRewardViewModel(CurrencyQuestRewardItem reward)
        {
            this.Reward = reward;
        }

        [Binding]
        public Sprite Icon => Icons.Currencies.IconByType(Reward.BaseReward.Type);

        [Binding]
        public string Amount => Reward?.ToString(NoBonusFormatString, SingleBonusFormatString, RangeBonusFormatString, BonusColor.ToRGBHex());
    }
}
