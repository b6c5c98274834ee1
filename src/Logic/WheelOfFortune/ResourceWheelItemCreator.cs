/*
 * Base for creators whose reward is a resource: Create combines the subclass's item type and
 * resource with an amount from CalculateAmount and the config weight.
 */
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public abstract class ResourceWheelItemCreator : WheelItemCreator
    {
        protected abstract StorableType ResourceType { get; }
        protected abstract WheelItemType ItemType { get; }

        public override WheelItem Create(WheelItemConfig config)
        {
            // ResourceType is read once for each Create, so subclasses that choose at random pick
            // again for every item.
            return new WheelItem
            {
                Type = ItemType,
                Reward = new ResourcesReward(ResourceType, CalculateAmount(config), null, true),
                Weight = config.Weight
            };
        }
    }
}
