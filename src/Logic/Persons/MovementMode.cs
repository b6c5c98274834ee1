namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// The gait of a moving character.
	/// </summary>
	public enum MovementMode
	{
		Walk,
		Run
	}

	/// <summary>
	/// How a move of a character ended: it arrived, was stopped or replaced by another move, or
	/// found no way to the destination.
	/// </summary>
	public enum MovementResult
	{
		Complete,
		Canceled,
		Failed
	}
}
