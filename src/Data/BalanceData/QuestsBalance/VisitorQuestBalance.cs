using System.Collections.Generic;

namespace GalraLio.MyGym.Data.BalanceData.QuestsBalance
{
	/// <summary>
	/// How visitor quests are made. Percentages are out of the 1..99 rolls of the quest manager.
	/// </summary>
	public class VisitorQuestBalance
	{
		public SkipSettingsBalance regenQuestSkipSettings;

		/// <summary>
		/// Seconds a kicked visitor's quest keeps the visitor's slot before a new visitor may come.
		/// </summary>
		public float regenQuestTime;

		/// <summary>
		/// Objectives of a stat (arms, legs...) rather than of one exercise, by stat.
		/// </summary>
		public Dictionary<ExerciseType, StatsObjectiveBalance> StatsObjectives;

		/// <summary>
		/// Chance (0..1) that a quest visitor becomes a sportsman, from the start level on.
		/// </summary>
		public float sportsmanCreationChance;

		public int sportsmanCreationStartLevel;

		/// <summary>
		/// Below this level every objective is an exercise; from it, an objective is an exercise
		/// with exerciseProbability percent and a stat objective otherwise.
		/// </summary>
		public int statsObjectiveFromLevel;

		public int exerciseProbability;

		/// <summary>
		/// Quests have one objective up to max_1_objectiveToLevel and at most two up to
		/// max_2_objectivesToLevel; otherwise the thresholds give the percent of one and of two.
		/// </summary>
		public int max_1_objectiveToLevel;

		public int max_2_objectivesToLevel;

		public int objectiveCountPercentThreshold_1;

		public int objectiveCountPercentThreshold_2;
	}

	public class StatsObjectiveBalance
	{
		public float coinsRewardMultiplier;

		public float experienceRewardMultiplier;

		/// <summary>
		/// FitBucks per step left.
		/// </summary>
		public float skipCost;
	}
}
