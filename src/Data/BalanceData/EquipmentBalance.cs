namespace GalraLio.MyGym.Data.BalanceData
{
	public class EquipmentBalance
	{
		public UpgradesBalance Upgrades;

		/// <summary>
		/// Part of the price a sold item gives back.
		/// </summary>
		public float sellMultiplier;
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
