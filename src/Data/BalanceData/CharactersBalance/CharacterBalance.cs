using System.Collections.Generic;

namespace GalraLio.MyGym.Data.BalanceData.CharactersBalance
{
	public class CharacterBalance
	{
		public MovementBalance Movement;

		/// <summary>
		/// Keyed by person class name (Person, PersonVisitor...); a person takes the entry of its
		/// nearest class.
		/// </summary>
		public Dictionary<string, IdleSettingsBalance> IdleSettings;

		/// <summary>
		/// Exercise animation speed is picked at random between these.
		/// </summary>
		public float exerciseSpeedMultiplierMin;

		public float exerciseSpeedMultiplierMax;

		/// <summary>
		/// Skipping the rest of a visitor's exercise.
		/// </summary>
		public SkipSettingsBalance exerciseSkipSettings;

		/// <summary>
		/// Skipping everything left of the quests of all visitors (the skip-all button).
		/// </summary>
		public SkipSettingsBalance skipAllSkipSettings;
	}
}
