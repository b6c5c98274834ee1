/*
 * Runs a person's default idle behaviour. Each frame it counts how long the person has stood idle,
 * unselected and following nobody. Once that count reaches a threshold, it may start a
 * conversation, play a greeting or wander off, by queuing a TaskInteraction or TaskGoto or by
 * sending an emote event. Following another person takes priority while the followed person
 * exists. The shared counter is rewound after each action, which spaces actions apart.
 */
using System;
using System.Linq;
using MathHelpers;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData.CharactersBalance;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Persons.Events;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	public class TaskIdle : Task
	{
		private enum IdleSelector
		{
			Interaction,
			Greeting,
			Walk,
			MAX
		}

		private readonly float[]             probabilitiesFullIdle   = new float[(int) IdleSelector.MAX];
		/// <summary>
		/// Holds only the Interaction slot (index 0), so a person without full idle can only ever
		/// start an interaction.
		/// </summary>
		private readonly float[]             probabilitiesSimpleIdle = new float[1];
		private          float               timeIdleNoSelect;
		private          float               timeIdleSelected;
		private          IdleSettingsBalance idleSettings;

		protected override bool isInterruptable => true;

		/// <summary>
		/// Copies the per-second chances and starting timers from the person's idle settings on
		/// each activation, so setting changes apply the next time the task starts.
		/// </summary>
		protected override void OnActivated()
		{
			idleSettings = Person.idleSettings;

			probabilitiesFullIdle[(int) IdleSelector.Interaction] = idleSettings.idleInteractionChancePerSecond;
			probabilitiesFullIdle[(int) IdleSelector.Greeting]    = idleSettings.idleGreetingEmoteChancePerSecond;
			probabilitiesFullIdle[(int) IdleSelector.Walk]        = idleSettings.idleWalkChancePerSecond;

			probabilitiesSimpleIdle[(int) IdleSelector.Interaction] = idleSettings.idleInteractionChanceInQueuePerSecond;

			timeIdleNoSelect = idleSettings.timeIdleUnselectedInitial;
			timeIdleSelected = idleSettings.timeIdleSelectedInitial;
			
			Person.idleType = Person.IdleType.Idle;
		}

		protected override void OnDeactivated()
		{
			timeIdleNoSelect = 0;
			timeIdleSelected = 0;
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			var person = Person;

			// The counters only advance while idle routines are allowed and the person follows
			// nobody; selecting the person zeroes the unselected counter, which holds a selected
			// person back from idle actions.
			if( person.CanPerformIdleRoutines && person.followingPersonId == PersonData.InvalidId )
			{
				if( person.PersonManager.selectedCharacterId == person.id )
				{
					timeIdleNoSelect = 0;
					timeIdleSelected += dt;
				}
				else
				{
					timeIdleNoSelect += dt;
					timeIdleSelected = 0;
				}
			}
			else
			{
				timeIdleNoSelect = 0;
				timeIdleSelected = 0;
			}

			// Counting goes on during idle walks and interactions, but actions are chosen only
			// while idleType is plain Idle.
			if( person.idleType == Person.IdleType.Idle )
			{
				if( person.followingPersonId != PersonData.InvalidId )
				{
					// Intentionally not checking state
					var followPerson = person.PersonManager.GetPerson( person.followingPersonId );

					if( followPerson != null )
					{
						if( person.CanSetTask )
						{
							var distance = RoomCoordinates.Distance( followPerson.position, person.position );
							var followDistanceThreshold =
								DataTables.instance.balanceData.Characters.Movement.followDistanceThreshold;

							if( distance >= followDistanceThreshold )
							{
								// Follow
								var followMoveSettings = person.followMovementSettings ??
								                         DataTables.instance.balanceData.Characters.Movement
									                         .IdleDefaultFollow;

								person.idleType = Person.IdleType.IdleWalking;

								// The goal distance is 75% of the threshold so the person stops
								// inside it; with a threshold of 4 the person walks to within 3
								// and does not at once trigger another follow.
								AddTask( person, new TaskGoto( new CharacterDestination( followPerson,
									                               DataTables.instance.balanceData.Characters.Movement
										                               .followDistanceThreshold * 0.75f ),
									followMoveSettings ) );

								// A non-negative retry count ends the follow after this one goto;
								// a negative count keeps the follow, so the check repeats on later
								// frames.
								if( followMoveSettings.numRetries >= 0 )
									person.Follow( PersonData.InvalidId, null );
							}
						}

						return UpdateResult.Running;
					}
					else
					{
						// The followed person is gone, so the follow is dropped and normal idle
						// selection continues in this same frame.
						person.Follow( PersonData.InvalidId, null );
					}

				}

				// Only the index SelectFromArray returns is acted on; a value outside the three
				// cases leaves the person idle.
				if( timeIdleNoSelect >= idleSettings.timeIdleUnselectedToDoSomething )
					switch( person.CanPerformFullIdle ? probabilitiesFullIdle.SelectFromArray( dt ) : probabilitiesSimpleIdle.SelectFromArray( dt ) )
					{
						case (int) IdleSelector.Interaction:
							DoInteraction();
							break;
						case (int) IdleSelector.Greeting:
							DoGreeting( person );
							break;
						case (int) IdleSelector.Walk:
							DoWalk( person );
							break;
					}
			}

			return UpdateResult.Running;
		}


		private void DoInteraction()
		{
			var persons = Person.PersonManager.persons;
			// Candidates are other persons that are plain idle, either queued or able to take a
			// task, and that pass the shared interaction rules.
			var persons1 = persons.Values.Where( p => !ReferenceEquals( p, Person ) && p.idleType == Person.IdleType.Idle &&
			                                          (p.state == PersonState.InQueue || p.CanSetTask) &&
			                                          TaskInteraction.IsInteractionPossible( Person, p ) ).ToArray();
			var count = persons1.Length;

			if( count > 0 )
			{
				// Random.Range with integer bounds excludes the upper bound, so the index stays
				// within 0 to count-1.
				var selected = count > 1 ? persons1.ElementAt( Random.Range( 0, count ) ) : persons1.First();

				AddTask( Person, new TaskInteraction( selected, AnimationSocial.Dialog_Random,
					                                  Random.Range( Math.Max( UnityEngine.Mathf.Epsilon,
						                                                  idleSettings.idleInteractionMinTime ),
						                                                idleSettings.idleInteractionMaxTime ) ) );

				// Rewinds the counter to the threshold minus the next-action delay; with 5 and 2
				// it becomes 3, so the next action is considered after 2 more idle seconds. With
				// no candidate the counter is left alone and another roll happens next frame.
				timeIdleNoSelect = idleSettings.timeIdleUnselectedToDoSomething;
				timeIdleNoSelect -= idleSettings.timeIdleUnselectedToDoNextAction;
			}
		}

		private void DoGreeting( Person person )
		{
			PlayEmoteAnimationEvent.Send( person, AnimationSocial.Greeting, 1 );

			timeIdleNoSelect = idleSettings.timeIdleUnselectedToDoSomething;
			timeIdleNoSelect -= idleSettings.timeIdleUnselectedToDoNextAction;
		}

		private void DoWalk( Person person )
		{
			person.idleType = Person.IdleType.IdleWalking;

			var zone = person.idleZoneName;
			AddTask( person,
				new TaskGoto( new CharacterDestination( zone != string.Empty ? zone : CharacterDestination.wholeRoom,
					0 ), DataTables.instance.balanceData.Characters.Movement.IdleMove ) );

			timeIdleNoSelect = idleSettings.timeIdleUnselectedToDoSomething;
			timeIdleNoSelect -= idleSettings.timeIdleUnselectedToDoNextAction;
		}
	}
}
