/*
 * Defines quest reward bundles and the currency and experience items inside them. QuestRewards
 * groups incoming items by runtime type and merges items that can be combined, so adding rewards
 * produces one item per type; both + operators rebuild a bundle this way. A currency item carries
 * a base amount and a bonus range, and its total is rolled with Unity's random range each time it
 * becomes a player reward. An experience item converts to its base plus the maximum bonus, with no
 * roll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Quests.Base
{
    /// <summary>
    /// As a struct, default(QuestRewards) leaves RewardItems null, so coins, experience, + and
    /// ToPlayerRewards would throw on it.
    /// </summary>
    public struct QuestRewards
    {
        public readonly List<IQuestRewardItem> RewardItems;

        public QuestRewards(IEnumerable<IQuestRewardItem> rewardItems)
        {
            // GroupBy keeps groups in the order their types first appear, so the merged items
            // follow that order too.
            RewardItems = rewardItems
                .GroupBy(item => item.GetType())
                .SelectMany(CombineMultiple)
                .ToList();
        }

        /// <summary>
        /// The cast sends the call to the enumerable constructor rather than back into this params
        /// overload.
        /// </summary>
        public QuestRewards(params IQuestRewardItem[] rewardItems) : this((IEnumerable<IQuestRewardItem>) rewardItems) { }

        public CurrencyQuestRewardItem<Coins> coins
        {
            get { return RewardItems.OfType<CurrencyQuestRewardItem<Coins>>().FirstOrDefault();}
        }

        public ExpQuestRewardItem experience
        {
            get { return RewardItems.OfType<ExpQuestRewardItem>().FirstOrDefault();}
        }

        /// <summary>
        /// The first item seeds the list. Each later item merges into the first compatible entry,
        /// which is removed and replaced by the merged result at the end, or is appended if none
        /// matches. The loop breaks straight after changing the list, which keeps the enumerator
        /// valid. Both item classes here combine on exact type, so each group collapses to one
        /// item: coins of 10, 5 and 20 become 35.
        /// </summary>
        static IEnumerable<IQuestRewardItem> CombineMultiple(IGrouping<Type,IQuestRewardItem> grouping, int index)
        {
            var combinedItems = new List<IQuestRewardItem>();
            bool first = true;
            
            foreach (var item in grouping)
            {
                if (first)
                {
                    first = false;
                    combinedItems.Add(item);
                    continue;
                }
                
                var combined = false;
                foreach (var targetItem in combinedItems)
                {
                    if (item.MayBeCombinedWith(targetItem))
                    {
                        combinedItems.Remove(targetItem);
                        combinedItems.Add(targetItem.CombineWith(item));
                        combined = true;
                        break;
                    }
                }

                if (!combined)
                    combinedItems.Add(item);
            }

            return combinedItems;
        }

        public static QuestRewards operator +(QuestRewards qr1, QuestRewards qr2)
        {
            return new QuestRewards(qr1.RewardItems.Concat(qr2.RewardItems));
        }
        
        public static QuestRewards operator +(QuestRewards qr1, IQuestRewardItem item)
        {
            return new QuestRewards(qr1.RewardItems.Concat(new[]{item}));
        }

        public IEnumerable<Reward> ToPlayerRewards()
        {
            return from item in RewardItems.OfType<IHasPlayerReward>()
                select item.PlayerReward;
        }
    }

    public abstract class CurrencyQuestRewardItem : IQuestRewardItem, IHasPlayerReward
    {
        public ICurrency BaseReward { get; protected set; }
        public int BonusMinReward { get; protected set; }
        public int BonusMaxReward { get; protected set; }
        public abstract ICurrency CalculateTotalReward();

        public override string ToString()
        {
            // Base 100 with bonus 5..10 prints "100 +5..10"; with bonus 5..5 it prints "100 +5";
            // with a bonus minimum of 0 or less it prints "100".
            if (BonusMinReward <= 0)
                return $"{BaseReward}";
            
            if (BonusMaxReward > BonusMinReward)
                return $"{BaseReward} +{BonusMinReward}..{BonusMaxReward}";
                
            return $"{BaseReward} +{BonusMaxReward}";
        }
        
        /// <summary>
        /// Format arguments are 0 for the base, 1 for the colour, 2 for the minimum and 3 for the
        /// maximum; the single-bonus case passes the minimum as argument 2.
        /// </summary>
        public string ToString(string noBonusFormatString, string singleBonusFormatString, string rangeBonusFormatString, string bonusColorRGBHex)
        {
            if (BonusMinReward <= 0)
                return string.Format(noBonusFormatString, BaseReward);
            
            if (BonusMaxReward > BonusMinReward)
                return string.Format(rangeBonusFormatString, BaseReward, bonusColorRGBHex, BonusMinReward, BonusMaxReward);
                
            return string.Format(singleBonusFormatString, BaseReward, bonusColorRGBHex, BonusMinReward);
        }

        protected CurrencyQuestRewardItem(){}

        public bool MayBeCombinedWith(IQuestRewardItem another)
        {
            // Compares exact runtime types, so items of different currencies never combine with
            // each other.
            return another.GetType() == GetType();
        }

        public abstract IQuestRewardItem CombineWith(IQuestRewardItem another);

        /// <summary>
        /// Each read rolls a new total.
        /// </summary>
        public Reward PlayerReward => new CurrencyReward(CalculateTotalReward());
    }

    public class CurrencyQuestRewardItem<T> : CurrencyQuestRewardItem where T : Currency<T>, new()
    {
        protected CurrencyQuestRewardItem() { }

        public CurrencyQuestRewardItem(ICurrency baseReward)
        {
            BaseReward = baseReward;
            BonusMinReward = 0;
            BonusMaxReward = 0;
        }

        public CurrencyQuestRewardItem(ICurrency baseReward, int bonusMinReward, int bonusMaxReward)
        {
            BaseReward = baseReward;
            BonusMinReward = bonusMinReward;
            BonusMaxReward = bonusMaxReward;
        }

        public CurrencyQuestRewardItem(int baseReward, int bonusMinReward, int bonusMaxReward)
        {
            BaseReward = Currencies.Currency<T>.Create(baseReward);
            BonusMinReward = bonusMinReward;
            BonusMaxReward = bonusMaxReward;
        }

        public CurrencyQuestRewardItem(int baseReward = 0)
        {
            BaseReward = Currencies.Currency<T>.Create(baseReward);
            BonusMinReward = 0;
            BonusMaxReward = 0;
        }

        public static CurrencyQuestRewardItem<T> operator +(CurrencyQuestRewardItem<T> left, CurrencyQuestRewardItem<T> right)
        {
            // A side with no base reward returns the other operand itself rather than a copy.
            if (left.BaseReward == null)
                return right;
            if (right.BaseReward == null)
                return left;

            // Base 10 with bonus 2..4 plus base 5 with bonus 1..3 gives base 15 with bonus 3..7.
            return new CurrencyQuestRewardItem<T>(
                Currencies.Currency<T>.Create(left.BaseReward.Amount + right.BaseReward.Amount),
                left.BonusMinReward + right.BonusMinReward,
                left.BonusMaxReward + right.BonusMaxReward);
        }

        public override ICurrency CalculateTotalReward()
        {
            // Unity's integer Random.Range excludes its maximum, so a bonus of 5..10 adds 5 to 9,
            // and 5..5 always adds 5.
            return Currencies.Currency<T>.Create(BaseReward.Amount + UnityEngine.Random.Range(BonusMinReward, BonusMaxReward));
        }

        public override IQuestRewardItem CombineWith(IQuestRewardItem another)
        {
            if (!MayBeCombinedWith(another))
                throw new Exception("Trying to combine different quest rewards");

            var other = (CurrencyQuestRewardItem<T>) another;
            // The argument comes first in the sum, so its null-base shortcut applies before this
            // item's.
            return other + this;
        }
    }

    public class ExpQuestRewardItem : IQuestRewardItem, IHasPlayerReward
    {
        public readonly int baseReward;
        public readonly int bonusMinReward;
        public readonly int bonusMaxReward;

        /// <summary>
        /// Chains to the single-argument constructor to set the base, then sets the bonus bounds.
        /// </summary>
        public ExpQuestRewardItem(int baseReward, int bonusMinReward, int bonusMaxReward) : this(baseReward)
        {
            this.bonusMinReward = bonusMinReward;
            this.bonusMaxReward = bonusMaxReward;
        }

        public ExpQuestRewardItem(int baseReward)
        {
            this.baseReward = baseReward;
        }
        
        /// <summary>
        /// Uses the same argument layout as the currency item's formatted ToString.
        /// </summary>
        public string ToString(string noBonusFormatString, string singleBonusFormatString, string rangeBonusFormatString, string bonusColorRGBHex)
        {
            if (bonusMinReward <= 0)
                return string.Format(noBonusFormatString, baseReward);
            
            if (bonusMaxReward > bonusMinReward)
                return string.Format(rangeBonusFormatString, baseReward, bonusColorRGBHex, bonusMinReward, bonusMaxReward);
                
            return string.Format(singleBonusFormatString, baseReward, bonusColorRGBHex, bonusMinReward);
        }

        public bool MayBeCombinedWith(IQuestRewardItem another)
        {
            return another.GetType() == GetType();
        }

        public IQuestRewardItem CombineWith(IQuestRewardItem another)
        {
            if (!MayBeCombinedWith(another))
                throw new Exception("Trying to combine different quest rewards");

            var first = (ExpQuestRewardItem) another;
            return first + this;
        }
        
        public override string ToString()
        {
            return $"{baseReward}";
        }

        public static ExpQuestRewardItem operator +(ExpQuestRewardItem left, ExpQuestRewardItem right)
        {
            return new ExpQuestRewardItem(
                left.baseReward + right.baseReward,
                left.bonusMinReward + right.bonusMinReward,
                left.bonusMaxReward + right.bonusMaxReward
            );
        }

        /// <summary>
        /// Uses the maximum bonus with no roll: base 50 with bonus 5..10 gives 60 experience.
        /// </summary>
        public Reward PlayerReward => new ExpReward(baseReward + bonusMaxReward);
    }
}
