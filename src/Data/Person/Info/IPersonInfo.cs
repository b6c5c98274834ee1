namespace GalraLio.MyGym.Data.Person.Info
{
	/// <summary>
	/// What the presentation may read of any person.
	/// </summary>
	public interface IPersonInfo
	{
		int id { get; }

		string name { get; }

		PersonState state { get; }

		bool isPlayerControllable { get; }

		bool canBeTrainedByPlayer { get; }
	}

	/// <summary>
	/// A gym visitor.
	/// </summary>
	public interface IPersonVisitorInfo : IPersonInfo
	{
	}

	/// <summary>
	/// A visitor who trains under a trainer.
	/// </summary>
	public interface IPersonTrainerClientInfo : IPersonVisitorInfo
	{
	}

	/// <summary>
	/// A customer of the juice bar.
	/// </summary>
	public interface IPersonJuicerInfo : IPersonInfo
	{
	}
}
