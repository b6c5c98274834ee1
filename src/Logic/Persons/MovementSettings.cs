using GalraLio.MyGym.Logic.Persons.Events;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// How a character walks to a destination (from the balance's Characters.Movement); handed with
	/// the destination to whatever moves the character.
	/// </summary>
	public class MovementSettings : IMovementSettingsInfo
	{
		/// <summary>
		/// How often a blocked walk is tried again; negative keeps trying.
		/// </summary>
		public int numRetries;
	}
}
