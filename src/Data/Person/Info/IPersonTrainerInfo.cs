using UnityEngine;

namespace GalraLio.MyGym.Data.Person.Info
{
	/// <summary>
	/// What the next level of a trainer brings, as the trainer info window shows it.
	/// </summary>
	public struct TrainerUnlockInfo
	{
		public Sprite sprite;

		public string text;
	}

	/// <summary>
	/// What the trainer windows show of a trainer.
	/// </summary>
	public interface IPersonTrainerInfo : IPersonInfo
	{
		int level { get; }

		/// <summary>
		/// Part of the way to the next level, 0 to 1.
		/// </summary>
		float expProgress { get; }

		string expTxt { get; }

		/// <summary>
		/// Clients he can train at his level.
		/// </summary>
		int clientsMax { get; }

		/// <summary>
		/// Bonus, in percent, on the coins of his clients' quests.
		/// </summary>
		int coinsBonus { get; }

		TrainerUnlockInfo nextUnlock { get; }
	}
}
