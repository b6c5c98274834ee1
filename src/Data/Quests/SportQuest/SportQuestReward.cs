using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.Quests.SportQuest
{
    /// <summary>
    /// Reward entry with a kind, a storable item and a count.
    /// </summary>
    public struct SportQuestReward : System.IComparable<SportQuestReward>
    {
        #region Fields
        public SportQuestRewardType rewardType;
        public StorableType itemId;
        public int count;
        #endregion

        /// <summary>
        /// Sorts by the rewardType enum value ascending; itemId and count do not affect the order.
        /// </summary>
        public int CompareTo(SportQuestReward other)
        {
            return (int)this.rewardType - (int)other.rewardType;
        }
    }
}
