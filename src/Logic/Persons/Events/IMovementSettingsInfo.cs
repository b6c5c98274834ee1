namespace GalraLio.MyGym.Logic.Persons.Events
{
	/// <summary>
	/// How a character moves to a destination (the balance's MovementSettings).
	/// </summary>
	public interface IMovementSettingsInfo
	{
	}
}
