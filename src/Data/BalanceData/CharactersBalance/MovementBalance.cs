using GalraLio.MyGym.Logic.Persons;

namespace GalraLio.MyGym.Data.BalanceData.CharactersBalance
{
	/// <summary>
	/// How characters move in each situation.
	/// </summary>
	public class MovementBalance
	{
		public MovementSettings EnteringRoom;

		public MovementSettings LeavingRoom;

		public MovementSettings Move;

		public MovementSettings MoveInQueue;

		public MovementSettings MoveToEquipment;

		public MovementSettings IdleMove;

		public MovementSettings IdleInteractionMove;

		public MovementSettings IdleDefaultFollow;

		/// <summary>
		/// A following character walks after the one it follows once this far away.
		/// </summary>
		public float followDistanceThreshold;

		/// <summary>
		/// Two characters this close can talk without walking up to each other.
		/// </summary>
		public float interactionCloseEnoughDistance;
	}
}
