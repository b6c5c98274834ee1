using System;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons.Tasks;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Juicer;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// A customer of the juice bar. He comes in with a juice order (his juice quest), sits at a
	/// free place of the bar and waits there until he is served; then he drinks (the drink
	/// exercise of the juice), finishes (its complete exercise), which claims the order, and
	/// leaves.
	/// </summary>
	public class PersonJuicer : Person, IPersonJuicerInfo
	{
		private static readonly string juicerSpawnRoomZoneName = "juicer_spawn";
		private static readonly string juicerDespawnRoomZoneName = "juicer_despawn";
		private static readonly string juicerLobbyRoomZoneName = "juicer_lobby";
		private static readonly string juicerIdleZoneName = CharacterDestination.wholeRoom;

		[Inject] public LogicQuests LogicQuests { get; set; }

		protected new PersonJuicerData data
		{
			get { return (PersonJuicerData) base.data; }
		}

		public JuiceQuestLogic juiceQuest { get; private set; }

		public bool drinkStarted { get { return data.drinkStarted; } }

		public override string spawnRoomZoneName { get { return juicerSpawnRoomZoneName; } }
		public override string despawnRoomZoneName { get { return juicerDespawnRoomZoneName; } }
		public override string lobbyRoomZoneName { get { return juicerLobbyRoomZoneName; } }
		public override string idleZoneName { get { return juicerIdleZoneName; } }

		public PersonJuicer(PersonJuicerData personData) : base(personData)
		{
		}

		public PersonJuicer(PersonJuicerData personData, PersonVisitor convertFrom) : base(personData, convertFrom)
		{
		}

		public static Person Instantiate(PersonData personData, bool strict)
		{
			if (personData.GetType() == typeof(PersonJuicerData))
				return new PersonJuicer((PersonJuicerData) personData);

			return null;
		}

		/// <summary>
		/// He is served: he drinks for drinkSeconds at his place. False when he is not sitting at
		/// the bar or already drinks.
		/// </summary>
		public bool Drink(Exercise exercise, float drinkSeconds)
		{
			if (state != PersonState.Workout || data.drinkStarted)
				return false;

			if (!SwitchExercise(exercise, TimeSpan.FromSeconds(drinkSeconds)))
				return false;

			data.drinkStarted = true;
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			return true;
		}

		/// <summary>
		/// His order was claimed: he goes.
		/// </summary>
		public void RemoveQuest()
		{
			juiceQuest = null;
			data.juiceQuestData = null;
			LeaveRoom();
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		/// <summary>
		/// Sits him at a free place of the bar of his room, waiting to be served; false when there
		/// is none.
		/// </summary>
		public bool TakeSeat()
		{
			if (juiceQuest == null || data.drinkStarted || !CanSetTask)
				return false;

			Equipment seat = EquipmentManager.equipment.Values.FirstOrDefault(e =>
				e.roomName == roomType && e.meetsLevelRequirement && e.isUsable && !e.isOccupied &&
				e.estateType.exercises.Length > 0 && e.estateType.exercises[0] != null);
			if (seat == null)
				return false;

			return TryToUseEquipment(seat, seat.estateType.exercises[0], ExerciseInitiator.Auto, TimeSpan.Zero);
		}

		public override bool CanUseEquipment(Equipment equipment, int tier)
		{
			return CanUseEquipment(equipment);
		}

		public override bool CanUseEquipment(Equipment equipment)
		{
			return juiceQuest != null && equipment.roomName == roomType && equipment.meetsLevelRequirement;
		}

		/// <summary>
		/// The end of the drink turns into the complete exercise of the juice; only its end ends
		/// his stay at the bar. Waiting for the order never ends on its own.
		/// </summary>
		public override bool AboutToEndExercise(ExerciseFlags flags)
		{
			if (juiceQuest != null && workoutExercise != null && workoutExercise.id == juiceQuest.ExerciseId &&
			    (flags & ExerciseFlags.Skipped) == 0)
			{
				Exercise completeExercise;
				if (DataTables.instance.exercises.TryGetValue(juiceQuest.ExerciseCompleteId, out completeExercise) &&
				    SwitchExercise(completeExercise, completeExercise.duration))
				{
					return false;
				}
			}

			return true;
		}

		public override void OnStateChanged(PersonState oldState, PersonState newState)
		{
			base.OnStateChanged(oldState, newState);

			if (newState != PersonState.Idle && newState != PersonState.Workout)
				PersonManager.DeselectCharacterIfSelectedRequest(id);

			// He has drunk his order and finished: it is claimed (its reward paid) and he goes.
			if (newState == PersonState.ExerciseComplete && data.drinkStarted && juiceQuest != null && juiceQuest.Completed)
				juiceQuest.Claim();

			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		public override void EnterRoom(EntranceMode? entranceMode = null, MovementSettings movementSettings = null)
		{
			base.EnterRoom(entranceMode, movementSettings);

			SetupJuiceQuest();
		}

		public override void OnPostCreate(EntranceMode entranceMode)
		{
			SetTask(new TaskJuicerIdle());

			base.OnPostCreate(entranceMode);
		}

		public override void OnLoaded()
		{
			// A queued juicer has not come in yet; his order is made when he enters.
			if (state != PersonState.InQueue)
				SetupJuiceQuest();

			SetTask(new TaskJuicerIdle());
		}

		/// <summary>
		/// Takes up his order, or makes it when there is none yet.
		/// </summary>
		private void SetupJuiceQuest()
		{
			if (juiceQuest != null || data.juiceQuestData == null || LogicQuests?.juiceQuests == null)
				return;

			juiceQuest = LogicQuests.juiceQuests.GetQuest(id) ?? LogicQuests.juiceQuests.NewQuest(data.juiceQuestData);
		}
	}
}
