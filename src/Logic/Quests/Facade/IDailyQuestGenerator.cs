using System.Collections.Generic;

namespace GalraLio.MyGym.Logic.Quests.Facade
{
    /// <summary>
    /// Makes the daily tasks: how many the player's level opens (the backpack task counts as one),
    /// new ones to fill the slots, and a fresh one for a task whose time is over.
    /// </summary>
    public interface IDailyQuestGenerator
    {
        /// <summary>
        /// The most tasks at once, backpack included.
        /// </summary>
        int MaxDailyQuests { get; }

        int GetQuestsCount(int level);

        /// <summary>
        /// The level that opens regular task slot slotIndex (0 is the first after the backpack).
        /// </summary>
        int SlotUnlockLevel(int slotIndex);

        IEnumerable<DailyQuest.DailyQuest> Create(int count);

        DailyQuest.DailyQuest ReCreateQuest(DailyQuest.DailyQuest quest);
    }
}
