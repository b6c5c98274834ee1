namespace GalraLio.MyGym.Data.BalanceData
{
	public class EquipmentBalance
	{
		public UpgradesBalance Upgrades;

		/// <summary>
		/// Part of the price a sold item gives back.
		/// </summary>
		public float sellMultiplier;

		/// <summary>
		/// Seconds a bought equipment takes to assemble, and how its assembly is skipped.
		/// </summary>
		public float assemblyDuration;

		public SkipSettingsBalance assemblySkipSettings;

		/// <summary>
		/// Seconds a repair takes, and how it is skipped.
		/// </summary>
		public float repairDuration;

		public SkipSettingsBalance repairSkipSettings;

		/// <summary>
		/// Exercises after which an equipment breaks; 0 for never.
		/// </summary>
		public int exercisesBeforeBreak;

		/// <summary>
		/// How many equipment of one kind a gym may have.
		/// </summary>
		public int maxSameEquipmentCount;
	}

	/// <summary>
	/// Reward multipliers of an exercise on upgraded equipment, indexed by the upgrade level
	/// (0 = not upgraded).
	/// </summary>
	public class UpgradesBalance
	{
		public float[] coinsRewardMultipliers;

		public float[] experienceRewardMultipliers;
	}
}
