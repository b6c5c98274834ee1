using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Persons.Tasks;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Trainers;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// A hired trainer. Visitors are handed to him (they become his clients) and he sends them to
	/// the equipment their quests need, as far as his level allows; he is bored (Refused) while a
	/// client finds no equipment. The quests his clients complete give him experience; with enough
	/// of it he can level up, which opens client slots, raises his coins bonus and lets him use
	/// better equipment (the "trainerLevels" table).
	/// </summary>
	public class PersonTrainer : Person, IPersonTrainerInfo
	{
		private static readonly string trainerSpawnRoomZoneName = "trainer_spawn";
		private static readonly string trainerDespawnRoomZoneName = "trainer_despawn";
		private static readonly string trainerLobbyRoomZoneName = "trainer_lobby";
		private static readonly string trainerIdleZoneName = CharacterDestination.wholeRoom;

		private TrainingClientLogic[] clients_;

		[Inject] public IResourcesProvider ResourcesProvider { get; set; }

		protected new PersonTrainerData data
		{
			get { return (PersonTrainerData) base.data; }
		}

		public override string spawnRoomZoneName { get { return trainerSpawnRoomZoneName; } }
		public override string despawnRoomZoneName { get { return trainerDespawnRoomZoneName; } }
		public override string lobbyRoomZoneName { get { return trainerLobbyRoomZoneName; } }
		public override string idleZoneName { get { return trainerIdleZoneName; } }

		/// <summary>
		/// Set when his overhead icon was replaced by the level-up icon.
		/// </summary>
		public bool needToUpdateOverheadUI { get; set; }

		/// <summary>
		/// His client slots, the locked ones included.
		/// </summary>
		public TrainingClientLogic[] clients
		{
			get { return clients_ ?? (clients_ = CreateClients()); }
		}

		public int clientsMax { get { return CurrentLevelRow.clients; } }

		public bool hasFreeSlot { get { return clients.Take(clientsMax).Any(slot => !slot.assigned); } }

		public int coinsBonus { get { return CurrentLevelRow.coinsBonus; } }

		public bool canLevelUp
		{
			get
			{
				TrainerLevels next = NextLevelRow;
				return next != null && data.exp >= next.exp;
			}
		}

		public float expProgress
		{
			get
			{
				TrainerLevels next = NextLevelRow;
				if (next == null)
					return 1f;

				int from = CurrentLevelRow.exp;
				return next.exp <= from ? 1f : Math.Min(1f, Math.Max(0f, (float) (data.exp - from) / (next.exp - from)));
			}
		}

		public string expTxt
		{
			get
			{
				TrainerLevels next = NextLevelRow;
				return next == null ? data.exp.ToString() : data.exp + "/" + next.exp;
			}
		}

		/// <summary>
		/// What the next level brings: the equipment it lets him use, or else one more client.
		/// </summary>
		public TrainerUnlockInfo nextUnlock
		{
			get
			{
				TrainerLevels next = NextLevelRow;
				if (next == null)
					return new TrainerUnlockInfo { sprite = Icons.General.NullSprite, text = string.Empty };

				EstateType estateType = DataTables.instance.estateTypes.Values
					.FirstOrDefault(e => e.trainerLevelRequirement == next.level && e.itemType == EstateType.Subtype.Equipment);
				if (estateType != null)
					return new TrainerUnlockInfo { sprite = ResourcesProvider.GetEquipmentIcon(estateType.locNameId), text = Loc.Get(estateType.locNameId) };

				if (next.clients > clientsMax)
					return new TrainerUnlockInfo { sprite = Icons.GlobalView.NewClient, text = Loc.Get("trainerUnlockClient") };

				return new TrainerUnlockInfo { sprite = Icons.General.NullSprite, text = string.Empty };
			}
		}

		public PersonTrainer(PersonTrainerData personData) : base(personData)
		{
		}

		public static Person Instantiate(PersonData personData, bool strict)
		{
			if (personData.GetType() == typeof(PersonTrainerData))
				return new PersonTrainer((PersonTrainerData) personData);

			return null;
		}

		public bool IsTrainingClient(int id)
		{
			return id != PersonData.InvalidId && data.clientIds.Contains(id);
		}

		public bool IsTrainingClient(PersonTrainerClient client)
		{
			return IsTrainingClient(client.id);
		}

		/// <summary>
		/// Whether he has a free slot for the visitor and his level lets him train every open
		/// objective of the visitor's quest.
		/// </summary>
		public bool CanAssignVisitor(PersonVisitor visitor)
		{
			if (visitor == null || !hasFreeSlot || !visitor.canAssignTrainer)
				return false;

			EstateType[] allowed = DataTables.instance.estateTypes.Values.Where(e => e.trainerLevelRequirement <= level).ToArray();
			return visitor.visitorQuest.Objectives.Where(o => !o.Completed)
				.All(objective => allowed.Any(objective.CanUseEquipment));
		}

		/// <summary>
		/// Takes the visitor as a client in his first free slot; null when he cannot.
		/// </summary>
		public PersonTrainerClient AssignClient(PersonVisitor visitor)
		{
			if (!CanAssignVisitor(visitor))
				return null;

			TrainingClientLogic slot = clients.Take(clientsMax).First(s => !s.assigned);
			PersonTrainerClient client = PersonManager.BecameTrainerClient(visitor);
			slot.client = client;
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			return client;
		}

		public void UnassignClient(PersonTrainerClient client)
		{
			foreach (TrainingClientLogic slot in clients)
			{
				if (slot.client == client)
					slot.client = null;
			}

			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		public void AddExp(int exp)
		{
			data.exp += exp;
			CharacterExperienceUpdatedEvent.Send(this, exp);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		public void LevelUp()
		{
			if (!canLevelUp)
				return;

			data.level = NextLevelRow.level;
			needToUpdateOverheadUI = false;
			CharacterLevelUpEvent.Send(this, data.level);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		/// <summary>
		/// Sends each free client of his to equipment his quest needs; bored (Refused) while some
		/// client finds none, idle again once every client has something to do.
		/// </summary>
		public void AssignWork()
		{
			if (state != PersonState.Idle && state != PersonState.Refused)
				return;

			bool refused = false;
			Equipment[] free = EquipmentManager.equipment.Values.Where(e => e.isUsable && !e.isOccupied).ToArray();

			foreach (TrainingClientLogic slot in clients)
			{
				PersonTrainerClient client = slot.client;
				if (client == null || !client.CanSetTask || client.visitorQuest == null || client.visitorQuest.Completed)
					continue;

				Exercise exercise;
				Equipment equipment = client.SelectTrainingEquipmentCandidateAndExercise(free, out exercise);
				if (equipment != null && client.TryToUseEquipment(equipment, exercise, ExerciseInitiator.Trainer))
					free = free.Where(e => e != equipment).ToArray();
				else
					refused = true;
			}

			ChangeState(refused ? PersonState.Refused : PersonState.Idle);
		}

		public override void OnPostCreate(EntranceMode entranceMode)
		{
			SetTask(new TaskTrainerIdle());

			base.OnPostCreate(entranceMode);
		}

		public override void OnLoaded()
		{
			if (state == PersonState.Refused)
				ChangeState(PersonState.Idle);

			SetTask(new TaskTrainerIdle());
		}

		public override void OnStateChanged(PersonState oldState, PersonState newState)
		{
			base.OnStateChanged(oldState, newState);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		private TrainerLevels CurrentLevelRow
		{
			get
			{
				TrainerLevels[] rows = DataTables.instance.trainerLevels;
				return rows.LastOrDefault(row => row.level <= data.level) ?? rows[0];
			}
		}

		private TrainerLevels NextLevelRow
		{
			get { return DataTables.instance.trainerLevels.FirstOrDefault(row => row.level > data.level); }
		}

		private TrainingClientLogic[] CreateClients()
		{
			TrainerLevels[] rows = DataTables.instance.trainerLevels;
			int slotsCount = rows.Max(row => row.clients);
			if (data.clientIds == null || data.clientIds.Length < slotsCount)
			{
				int[] ids = Enumerable.Repeat(PersonData.InvalidId, slotsCount).ToArray();
				if (data.clientIds != null)
					Array.Copy(data.clientIds, ids, data.clientIds.Length);
				data.clientIds = ids;
			}

			var slots = new TrainingClientLogic[data.clientIds.Length];
			for (int i = 0; i < slots.Length; i++)
			{
				int idx = i;
				TrainerLevels unlockRow = rows.FirstOrDefault(row => row.clients > idx);
				var client = PersonManager.GetPerson(data.clientIds[i]) as PersonTrainerClient;
				if (client == null)
					data.clientIds[i] = PersonData.InvalidId;

				slots[i] = new TrainingClientLogic(data, i, client, slot => slot >= clientsMax,
					unlockRow != null ? unlockRow.level : rows[rows.Length - 1].level);
			}

			return slots;
		}
	}
}
