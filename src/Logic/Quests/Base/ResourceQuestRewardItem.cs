/*
 * Holds a quest reward that is an amount of one storable resource. Two rewards of the same
 * resource merge into a new one whose amount is the sum, and the reward converts to a player
 * ResourcesReward with that amount.
 */
using System;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Quests.Base
{
    public class ResourceQuestRewardItem : IQuestRewardItem, IHasPlayerReward
    {
        public readonly int baseReward;
        public readonly StorableType resource;

        public ResourceQuestRewardItem(StorableType resource, int amount)
        {
            baseReward = amount;
            this.resource = resource;
        }

        public bool MayBeCombinedWith(IQuestRewardItem another)
        {
            // For any other reward type the as-cast gives null, and the null-conditional access
            // carries it into the comparison.
            return (another as ResourceQuestRewardItem)?.resource == resource;
        }

        public IQuestRewardItem CombineWith(IQuestRewardItem another)
        {
            if (!MayBeCombinedWith(another))
            {
                throw new Exception("Trying to combine different quest rewards");
            }

            var anotherCoîns = (ResourceQuestRewardItem)another;

            // This builds a new item and leaves both operands unchanged. For example, 5 plus 3 of
            // the same resource gives a new item of 8.
            return anotherCoîns + this;
        }

        public override string ToString()
        {
            return $"{baseReward}";
        }

        /// <summary>
        /// The operator itself does not compare resources. The result takes the resource of the
        /// left operand.
        /// </summary>
        public static ResourceQuestRewardItem operator +(ResourceQuestRewardItem left, ResourceQuestRewardItem right)
        {
            var result = new ResourceQuestRewardItem(left.resource, left.baseReward + right.baseReward);
            return result;
        }

        public Reward PlayerReward => new ResourcesReward(resource, baseReward);
    }
}
