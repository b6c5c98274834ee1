/*
 * Drives a two-person idle conversation. The task claims both persons by setting their idleType to
 * IdleInteraction, turns them toward each other, plays the same emote on both and counts down a
 * duration, then restores both to Idle. A person without full idle must already be close and
 * starts at once; one with full idle first walks to the partner through MoveCharacterEvent, and
 * OnMoveComplete then begins the emote or aborts. Cleanup is the exit path for completion,
 * cancellation, abort and deactivation, and it clears otherPersonId so later calls reset only the
 * task's own person.
 */
using System;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Persons.Events;

namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	public class TaskInteraction : Task
	{
		private int       otherPersonId;
		private TimeSpan  emoteTime;
		private readonly  AnimationSocial  emote;
		private bool      walking;

		public TaskInteraction( Person otherPerson, AnimationSocial emote, float emoteTime )
		{
			this.otherPersonId = otherPerson.id;
			this.emote         = emote;
			this.emoteTime     = TimeSpan.FromSeconds( emoteTime );
		}

		protected override bool isInterruptable => true;

		/// <summary>
		/// Both persons must share one state, Idle or InQueue, be in the same room and not be the
		/// selected character; an idle partner must also accept tasks, and without full idle the
		/// caller must be within interactionCloseEnoughDistance.
		/// </summary>
		public static bool IsInteractionPossible( Person person, Person otherPerson )
		{
			var selectedId     = person.PersonManager.selectedCharacterId;
			var state          = person.state;
			var otherState     = otherPerson.state;
			return (state == PersonState.Idle || state == PersonState.InQueue) &&
			       person.id != selectedId
			       && (otherState == PersonState.Idle || otherState == PersonState.InQueue) &&
			       otherPerson.id != selectedId
			       && state == otherState 
			       && (otherState != PersonState.Idle || otherPerson.CanSetTask) 
			       && person.roomName == otherPerson.roomName
			       && (person.CanPerformFullIdle || IsCloseEnough( person, otherPerson ));
		}

		public static bool IsCloseEnough( Person person, Person otherPerson )
		{
			return RoomCoordinates.Distance( person.position, otherPerson.position ) <=
				   DataTables.instance.balanceData.Characters.Movement.interactionCloseEnoughDistance; 
		}

		protected override bool OnStart()
		{
			if( otherPersonId != PersonData.InvalidId )
			{
				var otherPerson = Person.PersonManager.GetPerson( otherPersonId );

				if( otherPerson != null )
				{
					// Without full idle there is no walk, so the interaction starts only if the
					// partner is already close enough.
					if( !Person.CanPerformFullIdle )
					{
						if( TryBeginInteraction( otherPerson ) ) // start emote
						{
							Person.idleType = Person.IdleType.IdleInteraction;
							return true;
						}
					}
					else if( IsInteractionPossible( Person, otherPerson ) 
						     && Person.idleType == Person.IdleType.Idle
						     && otherPerson.idleType == Person.IdleType.Idle)
					{
						// Move near each other, then try emote
						Person.idleType = Person.IdleType.IdleInteraction;
						// The own idleType is claimed before walking so other idle tasks skip this
						// person; walking makes OnUpdate wait until OnMoveComplete runs.
						walking = true;

						MoveCharacterEvent.Send( Person, new CharacterDestination( otherPerson, 1f ),
							DataTables.instance.balanceData.Characters.Movement.IdleInteractionMove,
							OnMoveComplete );

						return true;
					}
				}
			}

			// Reached when the partner id is invalid, the partner is gone or no start condition
			// held; the task then reports that it did not start.
			otherPersonId = PersonData.InvalidId;
			Person.idleType = Person.IdleType.Idle;

			return false;
		}

		protected override void OnDeactivated()
		{
			Cleanup(otherPersonId != PersonData.InvalidId ? Person.PersonManager.GetPerson( otherPersonId ) : null );
		}

		protected override void OnAborted()
		{
			Cleanup( otherPersonId != PersonData.InvalidId ? Person.PersonManager.GetPerson( otherPersonId ) : null );
		}

		protected override UpdateResult OnUpdate( float dt )
		{
			// While walking, the partner checks and the countdown are paused.
			if( walking )
				return UpdateResult.Running;
			
			if( otherPersonId != PersonData.InvalidId )
			{
				var otherPerson = Person.PersonManager.GetPerson( otherPersonId );

				if( otherPerson != null )
				{
					// The interaction ends early if either person left IdleInteraction, their
					// states diverged or they drifted apart.
					if( !IsInteractionPossible( Person, otherPerson ) 
					    || Person.idleType != Person.IdleType.IdleInteraction 
					    || otherPerson.idleType != Person.IdleType.IdleInteraction
					    || !IsCloseEnough(Person, otherPerson))
					{
						Cleanup(otherPerson);
						return UpdateResult.Canceled;
					}

					// For example, a 2.5 s emote with 0.5 s frames completes on the fifth update.
					emoteTime -= TimeSpan.FromSeconds( dt );

					if( emoteTime <= TimeSpan.Zero )
					{
						Cleanup(otherPerson);
						return UpdateResult.Complete;
					}
				}
				else
				{
					Cleanup(null);
					return UpdateResult.Canceled;
				}
			}
			else
			{
				Cleanup(null);
				return UpdateResult.Canceled;
			}
			
			return UpdateResult.Running;
		}

		protected override bool OnChildFinished( bool isCanceled, Task child )
		{
			return !isCanceled;
		}

		private bool TryBeginInteraction( Person otherPerson )
		{
			// Only the partner's idleType is set here; the caller's is set by OnStart, either
			// before walking or right after this returns true.
			if( IsInteractionPossible( Person, otherPerson ) && otherPerson.idleType == Person.IdleType.Idle && IsCloseEnough(Person, otherPerson) )
			{
				otherPerson.idleType = Person.IdleType.IdleInteraction;

				CharacterLookAtEvent.Send( Person, new CharacterDestination( otherPerson, 1f ) );
				CharacterLookAtEvent.Send( otherPerson, new CharacterDestination( Person, 1f ) );

				PlayEmoteAnimationEvent.Send( Person, emote, -1, false );
				PlayEmoteAnimationEvent.Send( otherPerson, emote, -1, false );

				return true;
			}

			return false;
		}

		private void OnMoveComplete( int personId, MovementResult result )
		{
			walking = false;

			// Any move result other than Complete, a vanished partner or a failed start aborts the
			// task.
			if( result == MovementResult.Complete && otherPersonId != PersonData.InvalidId )
			{
				var otherPerson = Person.PersonManager.GetPerson( otherPersonId );
				if( otherPerson != null && TryBeginInteraction( otherPerson ) )
					return;
			}

			Abort();
		}

		private void Cleanup( Person otherPerson )
		{
			if( otherPerson != null )
			{
				var state = otherPerson.state;
				// The partner is reset only while still in an idle state and still claimed for an
				// interaction, so a partner that moved on to other work is left alone.
				if( state == PersonState.Idle || state == PersonState.InQueue )
					if( otherPerson.idleType == Person.IdleType.IdleInteraction )
					{
						StopCharacterEvent.Send( otherPerson );
						otherPerson.idleType = Person.IdleType.Idle;
					}
			}

			var myState = Person.state;
			if( myState == PersonState.Idle || myState == PersonState.InQueue )
				if( Person.idleType == Person.IdleType.IdleInteraction )
				{
					StopCharacterEvent.Send( Person );
					Person.idleType = Person.IdleType.Idle;
				}

			otherPersonId = PersonData.InvalidId;
		}
	}
}
