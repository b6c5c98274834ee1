namespace GalraLio.MyGym.Data.BalanceData.QuestsBalance
{
	public class QuestBalance
	{
		public VisitorQuestBalance VisitorQuests;

		public DailyQuestBalance DailyQuests;

		public LaneQuestBalance LaneQuests;
	}

	public class DailyQuestBalance
	{
		public int startLevel;

		public SkipSettingsBalance questSkipSettings;

		/// <summary>
		/// The level opening each regular task slot; the backpack task has its own slot from
		/// startLevel.
		/// </summary>
		public int[] slotUnlockLevels;

		/// <summary>
		/// Coins and experience of a task per player level, before the task's complexity is added.
		/// </summary>
		public int rewardCoinsPerLevel;

		public int rewardExpPerLevel;
	}

	public class LaneQuestBalance
	{
		public SkipSettingsBalance cooldownQuestSkipSettings;
	}
}
