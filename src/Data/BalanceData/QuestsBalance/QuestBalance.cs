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
	}

	public class LaneQuestBalance
	{
		public SkipSettingsBalance cooldownQuestSkipSettings;
	}
}
