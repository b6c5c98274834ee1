/*
 * Runs the game-mode side of room management: it keeps one looping coroutine per room that moves
 * queued persons into the room and spawns new visitors or juicers, and it coalesces
 * expand-availability notifications into a single next-frame send. Subscribe and Unsubscribe
 * attach the room-size, level-up and profile-update handlers; those handlers and finished room
 * expansions all go through ScheduleRoomsExpandAvailabilityUpdatedEvent. Queue jobs for rooms with
 * an auto-fill limit start from OnGameStarted or StartQueuesFilling, while rooms without one start
 * theirs the first time a person asks for a queue zone. The runningQueues list is shared by both
 * starting paths so that each room gets at most one job.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Rooms.Events;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Facades.Interfaces.Club;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Network.Friends;

namespace GalraLio.MyGym.Logic.Rooms.Facade
{
	public class LogicRoomManagerGame : LogicRoomManagerBase
	{		
		[Inject]
		public IPersonManager PersonManager { get; set; }

		[Inject]
		public ShoppingProvider ShoppingProvider { get; set; }
		
		[Inject]
		public LogicTutorial Tutorial { get; set; }

		[Inject]
		public LogicSportsmen LogicSportsmen { get; set; }
		
		[Inject]
		public GameStarted GameStarted { get; set; }

		/// <summary>
		/// Pending next-frame notification job; while it is non-null, further schedule requests are
		/// ignored, so several triggers in one frame produce one event.
		/// </summary>
		protected IEnumerator	roomsExpandAvailabilityUpdatedJob;

		/// <summary>
		/// Seconds each queue job waits between iterations of its loop.
		/// </summary>
		[SerializeField]
		protected float	queueUpdateRate = 2.0f;

		/// <summary>
		/// Names of rooms whose queue job has already been started; both start paths check it
		/// before starting a coroutine.
		/// </summary>
		protected List<string> runningQueues = new List<string>(initialRoomDataCapacity);
		
		protected override void Subscribe(IPresentationClub presentationClub)
		{
			base.Subscribe(presentationClub);
			
			RoomSizeUpdatedEvent.Event += OnRoomSizeUpdated;
			LevelUpEvent.Event += OnLevelUp;
			Logic.PlayerProfile.Events.PlayerProfileUpdatedEvent.Event += OnPlayerProfileUpdatedEvent;
		}

		protected override void Unsubscribe(IPresentationClub presentationClub)
		{
			base.Unsubscribe(presentationClub);
			
			RoomSizeUpdatedEvent.Event -= OnRoomSizeUpdated;
			LevelUpEvent.Event -= OnLevelUp;
			Logic.PlayerProfile.Events.PlayerProfileUpdatedEvent.Event -= OnPlayerProfileUpdatedEvent;
		}
		
		protected override void PreStart()
		{			
			base.PreStart();
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			
			// Stops a notification that was scheduled but not yet sent, so it does not fire after
			// cleanup.
			if (roomsExpandAvailabilityUpdatedJob != null)
			{
				Coroutiner.StopCoroutine(roomsExpandAvailabilityUpdatedJob);
				roomsExpandAvailabilityUpdatedJob = null;
			}
		}
		
		/// <summary>
		/// Succeeds only for a known room and an index below the current queue capacity; the zone
		/// is the prefix plus the index, and run is set when the index is below queueRunThreshold,
		/// so with threshold 2 places 0 and 1 run and place 2 does not. Any failure gives null,
		/// false and false.
		/// </summary>
		public override bool	GetPersonQueueCandidateZoneName(Person person, int queueIndex, out string queueZoneName, out bool run)
		{
			Room		room;

			if (person != null && Rooms.TryGetValue(person.roomName, out room))
			{
				IRoomSetupDataInfo	rsdi = room.SetupData;

				if (queueIndex < GetRoomCurrentQueueMaxPlaces(rsdi, false))
				{
					queueZoneName = queueZoneNamePrefix + queueIndex.ToString();
					run = queueIndex < rsdi.queueRunThreshold;
					
					// Rooms with both auto-fill limits at zero are skipped by StartQueuesFilling,
					// so their job is started here by the first queue request.
					if (rsdi.autoFillUpQueueLimit == 0 && rsdi.autoFillUpRoomLimit == 0 && !runningQueues.Contains(room.Name))
					{
						runningQueues.Add(room.Name);
						Coroutiner.StartCoroutine(QueueFillAndEntranceJob(room));
					}
					
					return true;
				}
			}

			queueZoneName = null;
			run = false;
			return false;
		}
		
		protected override void RoomsPostInit()
		{
			base.RoomsPostInit();
			ScheduleRoomsExpandAvailabilityUpdatedEvent();
		}
		
		protected override void BindRoomsData()
		{
			base.BindRoomsData();
			
			foreach(Room room in Rooms.Values)
			{
				// Each room reports its own completed expansion or unlock through this handler.
				room.OnExpandOrUnlockComplete += OnExpandOrUnlockCompleteEvent;
			}
		}

		private void OnExpandOrUnlockCompleteEvent(Room room)
		{
			Analytics.GameEvent(room.Name + "Expand",
				new GameEventParam("Level", PlayerProfile.level),
				new GameEventParam("Expand level", room.ExpandLevel)
			);
			
			// Saves in the same frame as the expansion, before listeners and the presenter are
			// notified.
			ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
			
			RoomSizeUpdatedEvent.Send(room);
			
			presenter.SetSize(room.Name, room.ExpandLevel, room.CurrentSize, room.Blocks, true);

			SendOnRoomUnlockCompleteEvent(room.Type);
			
			ScheduleRoomsExpandAvailabilityUpdatedEvent();
		}

		private void OnRoomSizeUpdated(Room room)
		{
			// Only the first expansion of the sport club adds a sportsman; the loop runs once, and
			// the gender is male or female with even odds.
			if(room.Type == RoomType.SportClub && room.ExpandLevel == 1)
			{
				for (int i=0;i<1;i++)
				{
					LogicSportsmen.CreateSportsman(SportsmanType.Regular, UnityEngine.Random.value < 0.5f ? PersonAppearance.Gender.Male : PersonAppearance.Gender.Female, new MoneyInfo(string.Empty, string.Empty), null, null);
				}
				
				ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
			}
		}
		
		private void OnLevelUp(int level)
		{
			ScheduleRoomsExpandAvailabilityUpdatedEvent();
		}

		private void OnPlayerProfileUpdatedEvent()
		{
			ScheduleRoomsExpandAvailabilityUpdatedEvent();
		}
		
		private void ScheduleRoomsExpandAvailabilityUpdatedEvent()
		{
			if (roomsExpandAvailabilityUpdatedJob == null)
			{
				roomsExpandAvailabilityUpdatedJob = SendRoomsExpandAvailabilityUpdatedEventJob();
				Coroutiner.StartCoroutine(roomsExpandAvailabilityUpdatedJob);
			}
		}

		private IEnumerator SendRoomsExpandAvailabilityUpdatedEventJob()
		{
			// Waiting one frame lets every request made during this frame merge into this single
			// send; clearing the field afterwards lets the next request schedule again.
			yield return 0;

			SendOnRoomsExpandAvailabilityUpdatedEvent();
			
			roomsExpandAvailabilityUpdatedJob = null;
		}

		/// <summary>
		/// Starting all queues (tutorial-based restrictions still apply).
		/// </summary>
		public override void	OnGameStarted(bool isInitialSave)  
		{
			base.OnGameStarted(isInitialSave);

			// Below level 3 with tutorials enabled, queues are not started here.
			if (PlayerProfile.level < 3 && Tutorial.TutorialsEnabled)
			{
				return;
			}
			
			StartQueuesFilling();
		}

		public override void	StartQueuesFilling()
		{
			foreach (var room in Rooms.Values)
			{
				if (room.SetupData.autoFillUpQueueLimit > 0 || room.SetupData.autoFillUpRoomLimit > 0)
				{
					if (!runningQueues.Contains(room.Name))
					{
						runningQueues.Add(room.Name);
						Coroutiner.StartCoroutine(QueueFillAndEntranceJob(room));
					}
				}
			}
		}

		/// <summary>
		/// Each pass does one action: admit the first queued person if the room has space,
		/// otherwise spawn (straight into the room for auto-fill, or into the queue) unless a
		/// running tutorial forbids it for this room.
		/// </summary>
		private IEnumerator	QueueFillAndEntranceJob(Room room)
		{
			float		lastSpawnTime = -1f;
			// Yields once before reordering the queue.
			yield return null;
			
			// Update waiting persons sorting, because if last time game had crashed, incoherent IDs can be saved.
			UpdateQueue(room);

			var			rsdi = room.SetupData;

			if (rsdi.delayQueueStart > 0f)
			{
				yield return new WaitForSeconds(rsdi.delayQueueStart);
			}
			else
			{
				yield return null;
			}

			while (true)
			{
				Person		personInQueue = room.FirstPersonInQueue;

				if (personInQueue != null && IsRoomNeedsPerson(rsdi))
				{
					personInQueue.EnterRoom(Person.EntranceMode.ImmediateEntranceFast);
					UpdateQueue(room);
				}
				else if (!rsdi.noSpawnWhenTutorialRunning || !Tutorial.IsAnyTutorialRunning)
				{
					// Auto-fill spawns skip the queue and do not update lastSpawnTime.
					if (IsRoomNeedsPersonAutoFillUp(rsdi))
					{
						SpawnPerson(rsdi, Person.EntranceMode.ImmediateEntranceFast);
					}
					else
					{
						int			personsInQueue = room.NumberOfPersonsInQueue;
						int			maxPlaces = GetRoomCurrentQueueMaxPlaces(rsdi, true);

						// Spawning is immediate on the first spawn, with an empty queue, or below
						// adaptiveSpawnRateStartLevel; otherwise the chance is elapsed seconds
						// times the per-second rate times free slots, e.g. 6 per minute, 2 s
						// elapsed and 1 free slot gives 0.2, while 5 s and 3 free slots gives 1.5,
						// a certain spawn.
						if (personsInQueue < maxPlaces)
						{
							// The more free slots the higher the chance to spawn someone
							bool	shouldBeCreatedNow = lastSpawnTime < 0f || personsInQueue == 0 || PlayerProfile.level < rsdi.adaptiveSpawnRateStartLevel 
								|| UnityEngine.Random.value < ((Time.time - lastSpawnTime) * (rsdi.queueSpawnChancePerFreeSlotPerMinute / 60.0f) * (float)(maxPlaces - personsInQueue));

							if (shouldBeCreatedNow)
							{
								lastSpawnTime = Time.time;
								SpawnPerson(rsdi, Person.EntranceMode.GoToQueue);
							}
						}
					}
				}
				
				yield return new WaitForSeconds(queueUpdateRate);
			}			
		}

		/// <summary>
		/// Fills up to the smaller of autoFillUpRoomLimit and capacity, e.g. limit 3 and capacity 5
		/// stops at 3; club counts visitor quests, juice bar counts current clients, and any other
		/// room type returns false.
		/// </summary>
		private bool	IsRoomNeedsPersonAutoFillUp(IRoomSetupDataInfo rsdi)
		{
			switch(rsdi.roomType)
			{
			case RoomType.Club:
				{
					return rsdi.autoFillUpRoomLimit > 0 && LogicQuests.visitorQuests.Quests.Count < Math.Min(rsdi.autoFillUpRoomLimit, RoomCapacity.GetStyleCapacity(rsdi.roomType));
				}
			case RoomType.JuiceBar:
				{
					return rsdi.autoFillUpRoomLimit > 0 && LogicJuiceBar.GetCurrentClientsCount() < Math.Min(rsdi.autoFillUpRoomLimit, LogicJuiceBar.GetMaxClientsCount());
				}
			}
			
			return false;
		}

		/// <summary>
		/// Unlike auto-fill, this compares against full capacity, and for the juice bar it counts
		/// entered clients rather than current ones.
		/// </summary>
		private bool	IsRoomNeedsPerson(IRoomSetupDataInfo rsdi)
		{
			switch(rsdi.roomType)
			{
			case RoomType.Club:
				{
					return LogicQuests.visitorQuests.Quests.Count < RoomCapacity.GetStyleCapacity(rsdi.roomType);
				}
			case RoomType.JuiceBar:
				{
					return LogicJuiceBar.GetEnteredClientsCount() < LogicJuiceBar.GetMaxClientsCount();
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns null for room types other than club and juice bar, so nothing is spawned for
		/// them.
		/// </summary>
		private Person SpawnPerson(IRoomSetupDataInfo rsdi, Person.EntranceMode entranceMode)
		{
			switch(rsdi.roomType)
			{
			case RoomType.Club:
				{
					return PersonManager.CreateVisitor(rsdi.roomType, entranceMode);
				}
			case RoomType.JuiceBar:
				{
					return PersonManager.CreateJuicer(rsdi.roomType, entranceMode);
				}
			}

			return null;
		}

		private void UpdateQueue(Room room)
		{
			// Reassigns queue zones in spawn order, so zone 0 always holds the earliest-spawned
			// waiting person and gaps left by persons who entered are closed.
			var waitingPersons = PersonManager.persons.Values.Where(x => x.state == PersonState.InQueue && x.roomName == room.Name).OrderBy(x => x.spawnTime);
			var i = 0;
			foreach (var x in waitingPersons)
			{
				var zone = queueZoneNamePrefix + i;
				x.MoveInQueue(zone);
				++i;
			}
		}
	}
}
