using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Persons.Events;

namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	/// <summary>
	/// Walks (or runs) the person to a destination: asks the view to move the character
	/// (MoveCharacterEvent) and waits for it to report how the move ended. A blocked move is tried
	/// again as often as the movement settings allow; a move that must not fail (entering or
	/// leaving a room) ends with a teleport to the destination.
	/// </summary>
	public class TaskGoto : Task
	{
		private CharacterDestination destination;
		private readonly MovementSettings movementSettings;
		private readonly MovementMode? movementMode;
		private readonly bool teleportOnFail;
		private int retriesLeft;
		private int moveNumber;
		private bool moving;
		private MovementResult? result;

		public TaskGoto(CharacterDestination destination, MovementSettings movementSettings, bool teleportOnFail = false)
		{
			this.destination = destination;
			this.movementSettings = movementSettings;
			this.teleportOnFail = teleportOnFail;
			retriesLeft = movementSettings != null ? movementSettings.numRetries : 0;
		}

		public TaskGoto(CharacterDestination destination, MovementSettings movementSettings, MovementMode movementMode, bool teleportOnFail)
			: this(destination, movementSettings, teleportOnFail)
		{
			this.movementMode = movementMode;
		}

		public CharacterDestination Destination => destination;

		/// <summary>
		/// Sends the person to another destination; a move under way turns towards it.
		/// </summary>
		public void UpdateDestination(CharacterDestination newDestination)
		{
			destination = newDestination;
			if (moving)
				Move();
		}

		protected override void OnActivated()
		{
			if (movementMode != null)
				ChangeCharacterMovementModeEvent.Send(Person, movementMode.Value);

			Move();
		}

		protected override void OnDeactivated()
		{
			Stop();
		}

		protected override void OnAborted()
		{
			Stop();
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			if (result == null)
				return UpdateResult.Running;

			MovementResult moveResult = result.Value;
			result = null;

			switch (moveResult)
			{
				case MovementResult.Complete:
					return UpdateResult.Complete;
				case MovementResult.Failed:
					if (retriesLeft != 0)
					{
						if (retriesLeft > 0)
							retriesLeft--;

						Move();
						return UpdateResult.Running;
					}

					break;
			}

			if (teleportOnFail)
			{
				TeleportCharacterEvent.Send(Person, destination);
				return UpdateResult.Complete;
			}

			return UpdateResult.Canceled;
		}

		private void Move()
		{
			int number = ++moveNumber;
			moving = true;
			result = null;
			MoveCharacterEvent.Send(Person, destination, movementSettings, (personId, moveResult) => OnMoveComplete(number, moveResult));
		}

		private void OnMoveComplete(int number, MovementResult moveResult)
		{
			// A report of a move that was replaced or stopped since is not this task's business.
			if (number != moveNumber || !moving)
				return;

			moving = false;
			result = moveResult;
		}

		private void Stop()
		{
			if (!moving)
				return;

			moving = false;
			moveNumber++;
			StopCharacterEvent.Send(Person);
		}
	}
}
