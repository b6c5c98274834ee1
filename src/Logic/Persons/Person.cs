/*
 * Person is the abstract base for gym characters and wraps a PersonData record. Its properties
 * read from that record, and every change is written back to it, so the object returned by Destroy
 * carries the current state. Behaviour runs through one root Task: SetTask and AddTask install it,
 * and UpdateTask ticks it. Every state transition goes through ChangeState, which raises events
 * and never leaves Sentenced. An exercise is scheduled, started, then ended, cancelled or aborted,
 * with offline variants allowed only before the game starts. Skip support works out the remaining
 * time from exerciseEndTime and passes pricing to ISkipStrategy.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData.CharactersBalance;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Persons.Tasks;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Tutorial;
using UnityEngine;
using Task = GalraLio.MyGym.Logic.Persons.Tasks.Task;

namespace GalraLio.MyGym.Logic.Persons
{
	public abstract class Person : IPersonInfo, ISkippable, ITimedProcess
	{
		/// <summary>
		/// Root task of the person, or null when it has nothing to do. The conversion constructor
		/// moves it from the old person to the new one.
		/// </summary>
		protected Task task;
		/// <summary>
		/// When set, this replaces every state-based choice in SkipSettings, whatever the current
		/// state.
		/// </summary>
		private ISkipSettings customSkipSettings;

		/// <summary>
		/// Backing record for almost every property below. Destroy hands it back to the caller.
		/// </summary>
		protected PersonData data { get; }

		public int id { get { return data.id; } }

		public virtual int level { get { return data.level; } }

		/// <summary>
		/// The setter goes through SetName, so renaming also requests a save on this frame.
		/// </summary>
		public string name
		{
			get { return data.name; }
			set { SetName(value); }
		}

		public virtual bool isSelectable { get { return data.isSelectable; } }
		public virtual bool isPlayerControllable { get { return data.isPlayerControllable; } }
		public virtual bool canBeTrainedByPlayer { get { return false; } }

		public PersonState state { get { return data.state; } }

		public RoomCoordinates position { get { return data.position; } }

		public float heading { get { return data.heading; } }

		public PersonAppearance appearance { get { return data.appearance; } }

		public string roomName { get { return data.roomName.ToString(); } }

		public RoomType roomType { get { return data.roomName; } }

		public int workoutEquipmentId { get { return data.workoutEquipmentId; } }

		public Exercise workoutExercise { get { return data.workoutExercise; } }

		public float exerciseTotalTime { get { return data.exerciseTotalTime; } }

		public DateTime exerciseEndTime { get { return data.exerciseEndTime; } }

		public DateTime spawnTime { get { return data.spawnTime; } }

		public bool isTraining { get { return data.isTraining; } }

		public bool isNotLeavingOrDead { get { return data.isNotLeavingOrDead; } }

		/// <summary>
		/// The base OnStateChanged resets this to Idle on every state transition.
		/// </summary>
		public IdleType idleType { get; set; }

		/// <summary>
		/// Holds PersonData.InvalidId until Follow is called.
		/// </summary>
		public int followingPersonId { get; private set; }

		public MovementSettings followMovementSettings { get; private set; }

		/// <summary>
		/// Returns null when the id is InvalidId or when EquipmentManager has no equipment
		/// registered under that id.
		/// </summary>
		public Equipment workoutEquipment
		{
			get
			{
				Equipment equipment;
				return data.workoutEquipmentId != EquipmentData.InvalidId &&
				       EquipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment)
					? equipment
					: null;
			}
		}

		/// <summary>
		/// OnPostCreate skips all movement for NoMove. GoToQueue tries a queue slot and falls back
		/// to a fast entrance. EnterRoom runs only for ImmediateEntranceFast and walks for the
		/// other values.
		/// </summary>
		public enum EntranceMode
		{
			ImmediateEntrance = 0,
			ImmediateEntranceFast = 1,
			GoToQueue,
			NoMove
		}

		public enum IdleType
		{
			Idle,
			IdleWalking,
			IdleInteraction
		}

		public virtual bool useExtendedIdleAnimation { get { return state != PersonState.InQueue; } }

		public virtual int stoppedAvoidanceDelta { get { return 0; } }

		/// <summary>
		/// Gate used by MoveRequest, TryToUseEquipment and OnSelected. It needs the Idle or
		/// ExerciseComplete state, and either no current task or one that reports itself
		/// interruptable.
		/// </summary>
		public virtual bool CanSetTask
		{
			get
			{
				return (data.state == PersonState.Idle || data.state == PersonState.ExerciseComplete) &&
				       (task == null || task.Interruptable);
			}
		}

		public virtual bool CanPerformIdleRoutines
		{
			get { return state == PersonState.Idle || state == PersonState.InQueue; }
		}

		public virtual bool CanPerformFullIdle
		{
			get { return state == PersonState.Idle; }
		}

		/// <summary>
		/// LeaveRoom does nothing unless this is true, so a person in Workout or WorkoutPending
		/// cannot be sent out.
		/// </summary>
		public virtual bool CanLeaveRoom
		{
			get
			{
				return state == PersonState.Idle || state == PersonState.Entering ||
				       state == PersonState.InQueue || state == PersonState.ExerciseComplete ||
				       state == PersonState.Refused;
			}
		}

		/// <summary>
		/// OnRestored uses this to accept a saved position without checking it against the room
		/// bounds.
		/// </summary>
		public virtual bool CanSpawnOutsideOfRoom
		{
			get { return state == PersonState.InQueue || state == PersonState.Leaving; }
		}

		/// <summary>
		/// Every concrete subclass must declare a public static method with this name, taking
		/// (PersonData, bool), for InstantiateFromData to find it.
		/// </summary>
		private static readonly string instantiateMethodName = "Instantiate";

		private static readonly Type[] instantiateMethodParameterTypes =
		{
			typeof(PersonData),
			typeof(bool)
		};

		/// <summary>
		/// Filled on the first read of personTypes and reused afterwards.
		/// </summary>
		private static Type[] personTypesCache;

		/// <summary>
		/// Holds every non-abstract class in Person's own assembly that can be assigned to Person.
		/// </summary>
		private static Type[] personTypes
		{
			get
			{
				if (personTypesCache == null)
				{
					Type thisType = typeof(Person);
					personTypesCache = thisType.Assembly.GetTypes()
						.Where(t => t.IsClass && !t.IsAbstract && thisType.IsAssignableFrom(t))
						.ToArray();
				}

				return personTypesCache;
			}
		}

		/// <summary>
		/// Walks from the runtime type up the base-class chain, and the first simple type name
		/// found in the balance table wins. Example: for Trainer : Visitor : Person, where only
		/// "Visitor" has an entry, Visitor's settings are returned. When no type matches, the
		/// default value is returned.
		/// </summary>
		public virtual IdleSettingsBalance idleSettings
		{
			get
			{
				IdleSettingsBalance idleSettings = default(IdleSettingsBalance);
				for (Type type = GetType(); type != null && type != typeof(object); type = type.BaseType)
				{
					if (DataTables.instance.balanceData.Characters.IdleSettings.TryGetValue(type.Name,
						out idleSettings))
						return idleSettings;
				}

				return idleSettings;
			}
		}

		/// <summary>
		/// The person offers itself for skipping only while in Workout.
		/// </summary>
		public virtual ISkippable Skippable
		{
			get { return state == PersonState.Workout ? this : null; }
		}

		/// <summary>
		/// These are filled by the injection container after the constructor runs. Init, marked
		/// PostConstruct, is the first code that can use them.
		/// </summary>
		[Inject] public IPersonManager PersonManager { get; set; }
		[Inject] public IEquipmentManager EquipmentManager { get; set; }
		[Inject] public IRoomManager RoomManager { get; set; }
		[Inject] public IPlayerProfileManager PlayerProfile { get; set; }
		[Inject] public Game Game { get; set; }
		[Inject] public LogicTutorial LogicTutorial { get; set; }
		[Inject] public SaveRequested SaveRequested { get; set; }
		[Inject] public ISkipStrategy SkipStrategy { get; set; }
		[Inject] public ExerciseSkipRequested ExerciseSkipRequested { get; set; }
		[Inject] public ExerciseSpeededUp ExerciseSpeededUp { get; set; }
		[Inject] public IDateTime DateTime { get; set; }

		/// <summary>
		/// Stamps spawnTime using the injected clock, which overwrites any value already in the
		/// data.
		/// </summary>
		[PostConstruct]
		private void Init()
		{
			data.spawnTime = DateTime.UtcNow;
		}

		protected Person([NotNull] PersonData personData)
		{
			data = personData;
			followingPersonId = PersonData.InvalidId;
		}

		/// <summary>
		/// Takes over the task of the person being converted and clears it on the old one, so only
		/// one person holds it. The task is then re-pointed at the new owner.
		/// </summary>
		protected Person([NotNull] PersonData personData, [NotNull] Person convertFrom)
		{
			data = personData;
			followingPersonId = PersonData.InvalidId;
			task = convertFrom.task;
			convertFrom.task = null;
			if (task == null)
				return;

			task.AssignPerson(this);
		}

		/// <summary>
		/// Tries each concrete subclass's own static Instantiate(PersonData, true), in the order
		/// GetTypes returns them. DeclaredOnly keeps inherited factories from being tried again on
		/// derived types. The first call that returns a non-null Person wins. Null data returns
		/// null. If no class accepts the data, a PersonInstantiateException is thrown that lists
		/// all candidate classes.
		/// </summary>
		[CanBeNull]
		public static Person InstantiateFromData([NotNull] PersonData personData)
		{
			if (personData == null)
				return null;

			Type thisType = typeof(Person);
			
			foreach (Type type in personTypes)
			{
				if(type == thisType)
					continue;
				
				MethodInfo method = type.GetMethod(instantiateMethodName,
					BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly,
					null,
					instantiateMethodParameterTypes,
					null);
				if (method == null)
					continue;

				object obj = method.Invoke(null, new object[] {personData, true});
				Person person = obj as Person;
				if (person != null)
					return person;
			}

			string[] argumentNames = instantiateMethodParameterTypes.Select(x => x.Name).ToArray();
			throw new PersonInstantiateException(
				$"Failed to instantiate Person for a person data of type '{personData.GetType().Name}'. There's no Person class who accepted this data type or there's no static '{instantiateMethodName}' method with a compatible signature ({string.Join(", ", argumentNames)}). All available Person classes: {string.Join(", ", personTypes.Select(x => x.Name).ToArray())}.");
		}

		/// <summary>
		/// If a root task exists, the decision to replace it is left to that task, and its answer
		/// is returned. Otherwise the new task is assigned and started, and kept only if Start
		/// returns true. The return value then tells whether a task is now held.
		/// </summary>
		public bool SetTask(Task newTask)
		{
			if (task != null)
				return task.SetTask(this, newTask);

			newTask.AssignPerson(this);
			if (newTask.Start())
				task = newTask;

			return task != null;
		}

		/// <summary>
		/// Appends to the current task's chain, so the new task runs after the work already queued.
		/// With no current task it becomes the root and is started. Its Start result is ignored, so
		/// it is kept either way.
		/// </summary>
		public void AddTask(Task newTask)
		{
			if (task != null)
				task.AddTask(this, newTask);
			else
			{
				task = newTask;
				newTask.AssignPerson(this);
				newTask.Start();
			}
		}

		public void UpdateTask(float dt)
		{
			if (task == null)
				return;

			task.Update(dt);
		}

		/// <summary>
		/// Aborts the root task and then starts that same instance again, so it restarts from its
		/// beginning.
		/// </summary>
		public void ResetTasks()
		{
			if (task == null)
				return;

			task.Abort();
			task.Start();
		}

		[CanBeNull]
		public T FindTask<T>(bool recursive = true)
			where T : Task
		{
			return task != null ? task.FindTask<T>(recursive) : null;
		}

		/// <summary>
		/// When no zone is given, the subclass's spawn zone is used as the birth destination.
		/// </summary>
		public void OnCreated([CanBeNull] string spawnZoneName = null)
		{
			CharacterBirthEvent.Send(this, false,
				new CharacterDestination(spawnZoneName ?? spawnRoomZoneName));
		}

		/// <summary>
		/// A saved position is reused only when the person is not queued and is either allowed
		/// outside the room or still inside the room's current size. Everyone else gets a fallback
		/// destination. Queued persons always take the fallback path, which recomputes their queue
		/// slot, and no warning is logged for them.
		/// </summary>
		public void OnRestored()
		{
			RoomCoordinates currentRoomSize = RoomManager.Get(roomType).CurrentSize;

			if (state != PersonState.InQueue &&
			    (CanSpawnOutsideOfRoom || position.IsInConstraints(currentRoomSize)))
				CharacterBirthEvent.Send(this, true, new CharacterDestination(position, heading));
			else
			{
				if (state != PersonState.InQueue)
				{
					Debug.LogWarning(
						$"Spawn coordinates ({position}) are outside of room '{roomName}' (Room size: {currentRoomSize}, State: {state}), trying fallback destination.");
				}

				CharacterBirthEvent.Send(this, true, GetFallbackDestination());
			}
		}

		/// <summary>
		/// ChangeState calls this after data.state is already updated. An override may call
		/// ChangeState again, and ChangeState checks for that.
		/// </summary>
		public virtual void OnStateChanged(PersonState oldState, PersonState newState)
		{
			idleType = IdleType.Idle;
		}

		/// <summary>
		/// Writes only when the position differs or the heading changes by more than Mathf.Epsilon.
		/// </summary>
		public void UpdatePosition(RoomCoordinates position, float heading)
		{
			if (data.position != position || Math.Abs(data.heading - heading) > Mathf.Epsilon)
			{
				data.position = position;
				data.heading = heading;
			}
		}

		public virtual void OnPostCreate(EntranceMode entranceMode)
		{
			if (entranceMode == EntranceMode.NoMove)
				return;

			EnterOrQueue(entranceMode);
		}

		/// <summary>
		/// An interrupted entry resumes as a fast run. A pending or running workout is replayed
		/// through the offline path. A person who was leaving is sentenced rather than walked out
		/// again. The task's PostLoad runs after this state handling and receives the elapsed time
		/// in seconds.
		/// </summary>
		public virtual void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			switch (data.state)
			{
				case PersonState.Entering:
					EnterRoom(EntranceMode.ImmediateEntranceFast);
					break;
				case PersonState.Idle:
					break;
				case PersonState.WorkoutPending:
				case PersonState.Workout:
					ProcessOfflineExercisePostLoad(timePassedSinceSave, loadTimeUTC);
					break;
				case PersonState.Leaving:
					ChangeState(PersonState.Sentenced);
					break;
				case PersonState.ExerciseComplete:
					break;
				case PersonState.InQueue:
					break;
			}

			if (task == null)
				return;

			task.PostLoad((float) timePassedSinceSave.TotalSeconds);
		}

		/// <summary>
		/// Sentenced is terminal: after this, ChangeState ignores every further transition.
		/// </summary>
		public void Kill()
		{
			ChangeState(PersonState.Sentenced);
		}

		public virtual void Quit()
		{
		}

		/// <summary>
		/// Runs only when the room actually changes. The state becomes Entering before roomName is
		/// swapped. The transfer event and the entry or queueing then use the new room.
		/// </summary>
		public virtual void OnConverted(RoomType newRoomName, EntranceMode entranceMode)
		{
			if (data.roomName != newRoomName)
			{
				ChangeState(PersonState.Entering);
				data.roomName = newRoomName;
				CharacterTransferEvent.Send(this, newRoomName);
				EnterOrQueue(entranceMode);
			}
		}

		public virtual bool SelectRequest()
		{
			return isSelectable;
		}

		/// <summary>
		/// While the person could take a new task, selecting it restarts its current task.
		/// </summary>
		public virtual void OnSelected()
		{
			if (CanSetTask)
				ResetTasks();
		}

		public virtual void OnDeselected()
		{
		}

		/// <summary>
		/// Moves to Entering and builds a delegate task that can never be interrupted. Its update
		/// switches to Idle, sends the entered event and completes. A TaskGoto to the lobby zone is
		/// added to it through AddTask. With no mode given, the TaskGoto constructor without a
		/// movement mode is used; otherwise only ImmediateEntranceFast runs. Missing movement
		/// settings fall back to the EnteringRoom balance.
		/// </summary>
		public virtual void EnterRoom(EntranceMode? entranceMode = null, MovementSettings movementSettings = null)
		{
			ChangeState(PersonState.Entering);
			TaskDelegate.Settings settings = new TaskDelegate.Settings
			{
				isInterruptable = t => false,
				onUpdate = (t, dt) =>
				{
					ChangeState(PersonState.Idle);

					CharacterEnteredRoomEvent.Send(t.Person);

					return Task.UpdateResult.Complete;
				}
			};
			TaskDelegate task = new TaskDelegate(settings);

			task.AddTask(this, entranceMode == null
				? new TaskGoto(new CharacterDestination(lobbyRoomZoneName),
					movementSettings ?? DataTables.instance.balanceData.Characters.Movement.EnteringRoom, true)
				: new TaskGoto(new CharacterDestination(lobbyRoomZoneName),
					movementSettings ?? DataTables.instance.balanceData.Characters.Movement.EnteringRoom,
					entranceMode.Value != EntranceMode.ImmediateEntranceFast ? MovementMode.Walk : MovementMode.Run,
					true));

			SetTask(task);
		}

		/// <summary>
		/// Sets InQueue before handing over the walk to the queue zone. The run flag picks the
		/// movement mode.
		/// </summary>
		protected virtual void EnterRoomQueue(string roomNameQueueZone, bool run)
		{
			ChangeState(PersonState.InQueue);

			SetTask(new TaskGoto(new CharacterDestination(roomNameQueueZone),
				DataTables.instance.balanceData.Characters.Movement.MoveInQueue,
				run ? MovementMode.Run : MovementMode.Walk, false));
		}

		/// <summary>
		/// The goto to the despawn zone and the TaskKill are queued with AddTask, so they run after
		/// the current chain and the person is removed on arrival.
		/// </summary>
		protected virtual void LeaveRoom(bool kicked = false)
		{
			if (!CanLeaveRoom)
				return;

			ChangeState(PersonState.Leaving);
			CharacterLeavingRoomEvent.Send(this, kicked);

			AddTask(new TaskGoto(new CharacterDestination(despawnRoomZoneName),
				DataTables.instance.balanceData.Characters.Movement.LeavingRoom, true));
			AddTask(new TaskKill());
		}

		/// <summary>
		/// Does nothing unless the person is queued. An existing TaskGoto, found anywhere in the
		/// chain, is redirected instead of being replaced.
		/// </summary>
		public virtual void MoveInQueue(string queueZoneName)
		{
			if (state != PersonState.InQueue)
				return;

			CharacterDestination destination = new CharacterDestination(queueZoneName);
			TaskGoto taskGoto = FindTask<TaskGoto>();
			if (taskGoto != null)
				taskGoto.UpdateDestination(destination);
			else
			{
				SetTask(new TaskGoto(destination, DataTables.instance.balanceData.Characters.Movement.MoveInQueue,
					false));
			}
		}

		/// <summary>
		/// Returns false without side effects when CanSetTask is false. Otherwise it redirects an
		/// existing TaskGoto or sets a new one with the Move balance settings.
		/// </summary>
		public virtual bool MoveRequest(CharacterDestination destination)
		{
			if (CanSetTask)
			{
				TaskGoto taskGoto = FindTask<TaskGoto>();
				if (taskGoto != null)
				{
					taskGoto.UpdateDestination(destination);
				}
				else
				{
					SetTask(new TaskGoto(destination,
						DataTables.instance.balanceData.Characters.Movement.Move, false));
				}

				return true;
			}

			return false;
		}

		public virtual bool KickRequest()
		{
			return false;
		}

		/// <summary>
		/// The base class refuses all equipment, and subclasses opt in.
		/// </summary>
		public virtual bool CanUseEquipment(Equipment equipment, int tier)
		{
			return false;
		}

		public virtual bool CanUseEquipment(Equipment equipment)
		{
			return false;
		}

		/// <summary>
		/// A null argument is logged and returns false. Unusable equipment, or a person who cannot
		/// take a task, returns false silently. A person in ExerciseComplete is moved to Idle
		/// before the exercise task is set. A tier refusal sends CharacterRefusedExerciseEvent.
		/// </summary>
		public virtual bool TryToUseEquipment(
			Equipment equipment,
			Exercise exercise,
			ExerciseInitiator initiator,
			TimeSpan? customDuration = null,
			MovementSettings customMovementSettings = null)
		{
			if (equipment == null)
			{
				Debug.LogError("Equipment is null!");
				return false;
			}

			if (exercise == null)
			{
				Debug.LogError("Exercise is null!");
				return false;
			}

			if (!equipment.isUsable || !CanSetTask)
				return false;

			if (CanUseEquipment(equipment, exercise.tier))
			{
				if (data.state == PersonState.ExerciseComplete)
					ChangeState(PersonState.Idle);

				// This local hides the task field, and SetTask decides whether it becomes the
				// root.
				TaskExercise task = new TaskExercise(this, equipment, exercise, initiator, DateTime,
					customDuration,
					customMovementSettings);
				SetTask(task);

				PersonManager.DeselectCharacterIfSelectedRequest(id);

				return true;
			}

			CharacterRefusedExerciseEvent.Send(this, equipment, exercise);

			return false;
		}

		[CanBeNull]
		public virtual QuestStage? GetQuestStage()
		{
			return null;
		}

		public virtual bool ClaimQuestRequest(bool forceClaim = false)
		{
			return false;
		}

		/// <summary>
		/// Returning false makes TryToEndExercise report a refusal and leave the exercise running.
		/// </summary>
		public virtual bool AboutToEndExercise(ExerciseFlags flags)
		{
			return true;
		}

		/// <summary>
		/// Replays an exercise that began at startDate, and is allowed only before the game starts.
		/// Example: start 10:00 with a 30 min duration gives an end of 10:30. A load at 10:20
		/// attaches a TaskExercise, while a load at 10:45 ends the exercise at once. A zero
		/// duration ends at DateTime.MaxValue and so never ends offline. Every failure path logs
		/// and returns false, and a refused end leaves refusedToEnd true.
		/// </summary>
		public bool DoOfflineExercise(
			out bool refusedToEnd,
			Equipment equipment,
			Exercise exercise,
			DateTime startDate,
			DateTime loadTimeUTC,
			ExerciseInitiator initiator,
			TimeSpan? customDuration = null)
		{
			refusedToEnd = false;

			if (Game.HasStarted)
			{
				Debug.LogErrorFormat(
					"Cannot use Person's 'offline' APIs when game is already running.");
				return false;
			}

			if (startDate >= loadTimeUTC)
			{
				Debug.LogErrorFormat(
					$"Start date is past Load Time date, cannot use this API.");
				return false;
			}

			// customDuration takes precedence over the exercise's own duration.
			TimeSpan duration = customDuration ?? exercise.duration;

			if ((state == PersonState.Idle || state == PersonState.ExerciseComplete) &&
			    equipment.SchedulePendingExercise(this, exercise))
			{
				data.workoutEquipmentId = equipment.id;
				data.workoutExercise = exercise;
				data.exerciseInitiator = initiator;

				// NOTE: Time is set to at started date and asscociated timeout period. This may be adjusted
				// later on next StartExercise 
				SetExerciseTimes(startDate, duration);
				ChangeState(PersonState.WorkoutPending);

				CharacterSchedulePendingExerciseEvent.Send(this, equipment, exercise, initiator,
					duration);

				// The random animation speed is drawn once and shared by the equipment start and
				// the start event.
				float animationTimeMultiplier = CalculateExerciseAnimationSpeed();

				if (equipment.StartPendingExercise(this, animationTimeMultiplier))
				{
					// Decides whether the whole exercise fits before the load time and must
					// therefore end offline.
					bool useTimeoutPeriod = data.exerciseEndTime < loadTimeUTC;
					ExerciseFlags flags = useTimeoutPeriod
						? ExerciseFlags.StartsInOffline | ExerciseFlags.EndsInOffline
						: ExerciseFlags.StartsInOffline;

					ChangeState(PersonState.Workout);

					CharacterStartExerciseEvent.Send(this, equipment, data.workoutExercise,
						data.exerciseInitiator, duration, flags, animationTimeMultiplier);
					if (useTimeoutPeriod)
					{
						if (TryToEndExercise(out refusedToEnd, flags))
							return true;
					}
					else
					{
						SetTask(new TaskExercise(this, equipment, DateTime));
						return true;
					}
				}
			}

			Debug.LogErrorFormat(
				"Failed to do offline exercise. Wrong state or workout equipment refused request. Person id: {0}, State: {1}, Exercise id: {2}, Equipment id: {3}.",
				id, state, exercise.id, equipment.id);

			return false;
		}

		/// <summary>
		/// Accepts only Idle, unlike DoOfflineExercise, which also accepts ExerciseComplete. Times
		/// are counted from now using the injected clock.
		/// </summary>
		public bool SchedulePendingExercise(
			Equipment equipment,
			Exercise exercise,
			ExerciseInitiator initiator,
			TimeSpan? customDuration = null)
		{
			if (data.state != PersonState.Idle || !equipment.SchedulePendingExercise(this, exercise))
			{
				Debug.LogErrorFormat(
					"Failed to schedule pending exercise. Wrong state or workout equipment refused request. Person id: {0}, State: {1}, Exercise id: {2}, Equipment id: {3}.",
					id, state, exercise.id, equipment.id);
				return false;
			}

			TimeSpan duration = customDuration ?? exercise.duration;

			data.workoutEquipmentId = equipment.id;
			data.workoutExercise = exercise;
			data.exerciseInitiator = initiator;
			SetExerciseTimes(DateTime.UtcNow, duration);
			ChangeState(PersonState.WorkoutPending);
			CharacterSchedulePendingExerciseEvent.Send(this, equipment, exercise, initiator, duration);

			return true;
		}

		/// <summary>
		/// Times are set again from now, so time spent in WorkoutPending does not count toward the
		/// exercise. The event carries the Restored flag when the game has not started.
		/// </summary>
		public void StartExercise(TimeSpan? customDuration = null)
		{
			float animationTimeMultiplier = CalculateExerciseAnimationSpeed();

			Equipment equipment;
			if (data.state != PersonState.WorkoutPending ||
			    !EquipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment) ||
			    !equipment.StartPendingExercise(this, animationTimeMultiplier))
			{
				Debug.LogErrorFormat(
					"Failed to start pending exercise. Wrong state or workout equipment id or its state. Person id: {0}, State: {1}, Equipment id: {2}.",
					id, state, data.workoutEquipmentId);
				return;
			}

			TimeSpan duration = customDuration ?? data.workoutExercise.duration;
			
			SetExerciseTimes(DateTime.UtcNow, duration);
			ChangeState(PersonState.Workout);

			CharacterStartExerciseEvent.Send(this, equipment, data.workoutExercise,
				data.exerciseInitiator, duration,
				Game.HasStarted ? ExerciseFlags.None : ExerciseFlags.Restored, animationTimeMultiplier);
		}

		/// <summary>
		/// The exercise is replaced only after the equipment accepts the switch. For a pending
		/// exercise, the times restart from the new exercise's duration or the custom one. For a
		/// running exercise, the times change only when a custom duration is given.
		/// </summary>
		public bool SwitchExercise(Exercise exercise, TimeSpan? customDuration)
		{
			float animationTimeMultiplier = CalculateExerciseAnimationSpeed();

			if (data.state != PersonState.WorkoutPending && data.state != PersonState.Workout)
			{
				Debug.LogErrorFormat(
					"Failed to switch exercise. Wrong state or workout equipment id or its state. Person id: {0}, State: {1}, Equipment id: {2}.",
					id, state, data.workoutEquipmentId);
				return false;
			}

			Equipment equipment;
			if (!EquipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment) ||
			    !equipment.SwitchExercise(exercise, animationTimeMultiplier))
			{
				Debug.LogErrorFormat(
					"Failed to switch exercise. Wrong state or workout equipment id or its state. Person id: {0}, State: {1}, Equipment id: {2}.",
					id, state, data.workoutEquipmentId);
				return false;
			}

			data.workoutExercise = exercise;
			if (data.state == PersonState.WorkoutPending)
			{
				TimeSpan duration = customDuration ?? exercise.duration;
				SetExerciseTimes(DateTime.UtcNow, duration);
				CharacterSwitchPendingExerciseEvent.Send(this, exercise, duration);
			}
			else if (data.state == PersonState.Workout)
			{
				if (customDuration != null)
					SetExerciseTimes(DateTime.UtcNow, customDuration.Value);

				CharacterSwitchExerciseEvent.Send(this, data.workoutExercise, animationTimeMultiplier);
			}
			else
				return false;

			return true;
		}

		/// <summary>
		/// Returns false only for a wrong state or missing equipment. A veto from
		/// AboutToEndExercise returns true with refused set to true. Equipment and exercise are
		/// captured first, because clearing workoutEquipmentId makes workoutEquipment return null.
		/// exerciseInitiator is not cleared, so the events below can still read it.
		/// </summary>
		public bool TryToEndExercise(out bool refused, ExerciseFlags flags)
		{
			if ((data.state != PersonState.Workout && state != PersonState.WorkoutPending) ||
			    workoutEquipment == null)
			{
				Debug.LogErrorFormat(
					"Failed to end exercise. Wrong state or workout equipment id or its state. Person id: {0}, State: {1}, Equipment id: {2}.",
					id, state, data.workoutEquipmentId);
				refused = false;
				return false;
			}

			Equipment equipment = workoutEquipment;
			Exercise exercise = data.workoutExercise;

			if (AboutToEndExercise(flags))
			{
				data.workoutEquipmentId = EquipmentData.InvalidId;
				data.workoutExercise = null;
				data.exerciseTotalTime = 0;
				data.exerciseEndTime = DateTime.MinValue;

				CharacterFinishingExerciseEvent.Send(this, equipment, exercise, data.exerciseInitiator
					, flags);

				// The order is: finishing event, ExerciseComplete state, ended event, and finally
				// the equipment is released.
				ChangeState(PersonState.ExerciseComplete);
				CharacterEndedExerciseEvent.Send(this, equipment, exercise, data.exerciseInitiator,
					flags);
				equipment.EndExercise(exercise);

				refused = false;

				return true;
			}
			
			refused = true;
			return true;
		}

		/// <summary>
		/// Negative durations are ignored. Zero becomes an infinite exercise through
		/// SetExerciseTimes. The new duration is measured from now, not from the original start.
		/// </summary>
		public void ChangeExerciseDuration(TimeSpan newDuration)
		{
			if (newDuration < TimeSpan.Zero)
				return;

			if (data.state != PersonState.WorkoutPending && data.state != PersonState.Workout)
				return;

			SetExerciseTimes(DateTime.UtcNow, newDuration);
		}

		/// <summary>
		/// Clears the exercise fields and returns to Idle before the equipment drops the pending
		/// slot and the cancel event is sent.
		/// </summary>
		public bool CancelPendingExercise()
		{
			Equipment equipment;
			if (data.state != PersonState.WorkoutPending ||
			    !EquipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment))
			{
				Debug.LogErrorFormat(
					"Failed to cancel pending exercise. Wrong state or workout equipment id or its state. Person id: {0}, State: {1}, Equipment id: {2}.",
					id, state, data.workoutEquipmentId);
				return false;
			}

			data.workoutEquipmentId = EquipmentData.InvalidId;
			data.workoutExercise = null;
			data.exerciseTotalTime = 0;
			data.exerciseEndTime = DateTime.MinValue;

			ChangeState(PersonState.Idle);
			equipment.CancelPendingExercise();

			CharacterCancelPendingExerciseEvent.Send(this, equipment);

			return true;
		}

		protected virtual void SetName(string name)
		{
			data.name = name;
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		/// <summary>
		/// Ignores a change to the same state and any change after Sentenced. OnStateChanged may
		/// itself change state again. The event for this transition is sent only if data.state
		/// still equals the requested state afterwards. The Sentenced check reads the state as it
		/// stands after that callback.
		/// </summary>
		protected void ChangeState(PersonState newState)
		{
			if (state == newState || state == PersonState.Sentenced)
				return;

			PersonState previousState = state;
			data.state = newState;

			PersonState newStateBackup = newState;
			OnStateChanged(previousState, state);

			if (newStateBackup == data.state)
			{
				CharacterStateChangedEvent.Send(this, previousState, newState);
			}

			if (state == PersonState.Sentenced)
				CharacterSentencedEvent.Send(this);
		}

		/// <summary>
		/// Only an active Workout with an end time still in the future can be skipped. ForFree
		/// returns CostOrFree without asking the strategy, and the paid types defer to SkipStrategy
		/// with the remaining time.
		/// </summary>
		public GalraLio.MyGym.Logic.Common.SkipLogic.SkipMode SkipMode
		{
			get
			{
				if (state == PersonState.Workout && exerciseEndTime != DateTime.MinValue &&
				    exerciseEndTime - DateTime.UtcNow > TimeSpan.Zero)
				{
					switch (workoutExercise.interruptType)
					{
						case Exercise.InterruptType.Uninterruptable:
							return GalraLio.MyGym.Logic.Common.SkipLogic.SkipMode.Disabled;
						case Exercise.InterruptType.ForBucks:
						case Exercise.InterruptType.ForBucksNoFree:
							return SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);
						case Exercise.InterruptType.ForFree:
							return GalraLio.MyGym.Logic.Common.SkipLogic.SkipMode.CostOrFree;
					}
				}

				return GalraLio.MyGym.Logic.Common.SkipLogic.SkipMode.Disabled;
			}
		}

		/// <summary>
		/// ForFree and ForBucks share ExerciseSkipSettings. ForBucksNoFree uses its own settings,
		/// and every other case gets the disabled settings.
		/// </summary>
		public ISkipSettings SkipSettings
		{
			get
			{
				if (customSkipSettings != null)
					return customSkipSettings;

				if (state == PersonState.Workout && exerciseEndTime != DateTime.MinValue &&
				    exerciseEndTime - DateTime.UtcNow > TimeSpan.Zero)
				{
					switch (workoutExercise.interruptType)
					{
						case Exercise.InterruptType.Uninterruptable:
							return DisabledSkipSettings.Instance;
						case Exercise.InterruptType.ForBucks:
							return PersonManager.ExerciseSkipSettings;
						case Exercise.InterruptType.ForBucksNoFree:
							return PersonManager.ExerciseSkipSettingsNoFree;
						case Exercise.InterruptType.ForFree:
							return PersonManager.ExerciseSkipSettings;
					}
				}

				return DisabledSkipSettings.Instance;
			}
			set { customSkipSettings = value; }
		}

		/// <summary>
		/// Fails unless an exercise is running with a future end time, and also fails for
		/// uninterruptible exercises. ForFree counts as Skipped without calling the strategy.
		/// Skipped dispatches ExerciseSkipRequested. TimeReduced removes SkipRatio times the time
		/// left: with 600 s left and a ratio of 0.25, 150 s comes off both the total and the end
		/// time. A save is requested for every result that does not return early.
		/// </summary>
		public virtual async Task<SkipResult> TrySkipAsync(ISkipSettings customSettings)
		{
			if (data.state != PersonState.Workout ||
			    !(data.exerciseEndTime != DateTime.MinValue) ||
			    !(data.exerciseEndTime - DateTime.UtcNow > TimeSpan.Zero))
			{
				return SkipResult.Failed;
			}

			if (data.workoutExercise.interruptType == Exercise.InterruptType.Uninterruptable)
			{
				//Logic error
				Debug.LogError(
					$"Logic error: trying to skip uninterruptible exercise. Person id: {id}, Equipment id: {data.workoutEquipmentId}, Exercise id: {data.workoutExercise.id}.");
				return SkipResult.Failed;
			}

			// An argument passed in takes precedence over the SkipSettings property.
			ISkipSettings currentSettings = customSettings ?? this.SkipSettings;
			SkipResult result;
			float timeLeft = TimeLeft;

			if (data.workoutExercise.interruptType == Exercise.InterruptType.ForFree)
				result = SkipResult.Skipped;
			else
				result = await SkipStrategy.TrySkipAsync(currentSettings, timeLeft, SkipContextTag);

			switch (result)
			{
				case SkipResult.Failed:
					Debug.LogWarning($"{SkipContextTag} skipping not allowed!");
					return SkipResult.Failed;
				case SkipResult.Skipped:
					ExerciseSkipRequested.Dispatch(this);
					break;
				case SkipResult.TimeReduced:
					if (data.exerciseTotalTime >= float.MaxValue || data.exerciseEndTime == DateTime.MaxValue)
					{
						//Logic error
						Debug.LogError(
							$"Logic error: cannot reduce time for infinite exercise. Person id: {id}, Equipment id: {data.workoutEquipmentId}, Exercise id: {data.workoutExercise.id}.");
						return SkipResult.Failed;
					}

					float reduceSecs = currentSettings.SkipRatio * timeLeft;
					data.exerciseTotalTime -= reduceSecs;
					data.exerciseEndTime -= TimeSpan.FromSeconds(reduceSecs);
					break;
			}

			SaveRequested.Dispatch(SaveType.OnThisFrame);

			return result;
		}

		/// <summary>
		/// Changes the remaining time to goalDuration: with 300 s left and a goal of 60, 240 s is
		/// removed from both the total and the end time. A goal longer than TimeLeft makes toSkip
		/// negative and lengthens the exercise. An exception from shifting the end time is rethrown
		/// wrapped, with the values involved.
		/// </summary>
		public void SpeedUpExercise(float goalDuration)
		{
			float toSkip = TimeLeft - goalDuration;
			data.exerciseTotalTime -= toSkip;
			try
			{
				data.exerciseEndTime -= TimeSpan.FromSeconds(toSkip);
			}
			catch (Exception e)
			{
				var agg = new AggregateException($"To skip has some strange value: toskip = {toSkip}, goalDuration = {goalDuration}, TimeLeft = {TimeLeft}", e);
				throw agg;
			}

			ExerciseSpeededUp.Dispatch(this, workoutEquipment);
		}

		/// <summary>
		/// Returns 0 outside an active Workout or when no end time is set. An infinite exercise,
		/// ending at MaxValue, reports float.MaxValue. An uninterruptible or already-expired
		/// exercise reports 0. Otherwise it returns the seconds left until exerciseEndTime.
		/// </summary>
		public float TimeLeft
		{
			get
			{
				if (state == PersonState.Workout && exerciseEndTime != DateTime.MinValue)
				{
					if (exerciseEndTime == DateTime.MaxValue)
						return float.MaxValue;

					return workoutExercise.interruptType == Exercise.InterruptType.Uninterruptable
					       || exerciseEndTime - DateTime.UtcNow <= TimeSpan.Zero
						? 0
						: (float) (exerciseEndTime - DateTime.UtcNow).TotalSeconds;
				}

				return 0f;
			}
		}

		/// <summary>
		/// The strategy receives this tag and the failed-skip warning prints it. It is null outside
		/// Workout.
		/// </summary>
		public string SkipContextTag
		{
			get { return state == PersonState.Workout ? "Exercise" : null; }
		}
		
		public DateTime EndTime
		{
			get { return exerciseEndTime; }
		}

		/// <summary>
		/// An infinite exercise reports float.MaxValue even if the stored total says otherwise.
		/// </summary>
		public float TotalTime
		{
			get { return exerciseEndTime == DateTime.MaxValue ? float.MaxValue : exerciseTotalTime; }
		}

		/// <summary>
		/// Null means nothing can be bought here: the exercise is not running, has no end, is
		/// infinite, is already over, or is uninterruptible or free.
		/// </summary>
		public Cost SkipCost
		{
			get
			{
				if (data.state != PersonState.Workout || !(data.exerciseEndTime != DateTime.MinValue) ||
				    data.exerciseEndTime == DateTime.MaxValue ||
				    !(data.exerciseEndTime - DateTime.UtcNow > TimeSpan.Zero))
				{
					return null;
				}

				if (workoutExercise.interruptType == Exercise.InterruptType.Uninterruptable ||
				    workoutExercise.interruptType == Exercise.InterruptType.ForFree)
				{
					return null;
				}

				return SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);
			}
		}

		/// <summary>
		/// The task is aborted only when the game is not ending. The death event is always sent.
		/// The data is returned to the caller after PersonManager is cleared.
		/// </summary>
		public virtual PersonData Destroy(bool gameEnd = false)
		{
			if (!gameEnd)
			{
				if (task != null)
				{
					task.Abort();
					task = null;
				}
			}
			
			CharacterDeathEvent.Send(id);
			
			PersonManager = null;
			return data;
		}

		public abstract void OnLoaded();

		public void Follow(int id, MovementSettings movementSettings = null)
		{
			followingPersonId = id;
			followMovementSettings = movementSettings;
		}

		/// <summary>
		/// The fallback is chosen from this person's state, but the teleport event targets the
		/// person passed in.
		/// </summary>
		public virtual void NoNavMeshCondition(Person person)
		{
			CharacterDestination fallbackPoint = GetFallbackDestination();
			Debug.LogWarning(
				$"Character stuck without NavMesh, teleporting to fallback destination. Room: '{roomName}', State: {state}, New destination: {fallbackPoint}.");

			TeleportCharacterEvent.Send(person, fallbackPoint);
		}

		/// <summary>
		/// For GoToQueue, RoomManager is asked for a zone, using the current queue length as the
		/// new person's index. If it gives none, the person enters at once with a run. All other
		/// modes go straight to EnterRoom, where NoMove means walking.
		/// </summary>
		private void EnterOrQueue(EntranceMode entranceMode)
		{
			string zoneName;
			bool shouldRun;
			if (entranceMode == EntranceMode.GoToQueue &&
			    RoomManager.GetPersonQueueCandidateZoneName(this, RoomManager.GetNumberOfPersonsInQueue(roomName),
				    out zoneName, out shouldRun))
			{
				EnterRoomQueue(zoneName, shouldRun);
			}
			else
				EnterRoom(entranceMode == EntranceMode.GoToQueue ? EntranceMode.ImmediateEntranceFast : entranceMode);
		}

		/// <summary>
		/// A zero duration means infinite: the total becomes float.MaxValue and the end
		/// DateTime.MaxValue, the markers that TimeLeft, TotalTime and SkipCost test for. Example:
		/// start 12:00:00 with 90 s gives an end of 12:01:30 and a total of 90.
		/// </summary>
		private void SetExerciseTimes(DateTime startDate, TimeSpan duration)
		{
			data.exerciseTotalTime = duration != TimeSpan.Zero ? (float) duration.TotalSeconds : float.MaxValue;
			data.exerciseEndTime = duration != TimeSpan.Zero ? startDate + duration : DateTime.MaxValue;
		}

		/// <summary>
		/// Allowed only before the game starts. A total of zero or less is rebuilt from the
		/// exercise's duration, or, with no exercise, from the seconds between load and end with a
		/// minimum of 1. The exercise is then restarted on its equipment, a TaskExercise is
		/// attached, and it is ended at once if its end passed while offline. Any missing data,
		/// equipment refusal or failed end aborts it back to Idle.
		/// </summary>
		private void ProcessOfflineExercisePostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			if (Game.HasStarted)
			{
				Debug.LogErrorFormat(
					"Cannot use Person's 'offline' APIs when game is already running.");
				return;
			}

			// Repairs a total time of zero or less in the saved data before it is used in the
			// start event.
			if (data.exerciseTotalTime <= 0)
			{
				data.exerciseTotalTime = data.workoutExercise == null
					? Math.Max(1,
						(float) (data.exerciseEndTime - loadTimeUTC).TotalSeconds)
					: (float) data.workoutExercise.duration.TotalSeconds;
			}

			if (state == PersonState.WorkoutPending || state == PersonState.Workout)
			{
				Equipment equipment;
				if (data.exerciseEndTime != DateTime.MinValue && data.workoutExercise != null &&
				    data.workoutEquipmentId != EquipmentData.InvalidId &&
				    EquipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment))
				{
					float animationTimeMultiplier = CalculateExerciseAnimationSpeed();

					if (equipment.StartPendingExercise(this, animationTimeMultiplier))
					{
						ChangeState(PersonState.Workout);

						// An exercise whose end lies before the load time gets the EndsInOffline
						// flag and is finished below.
						bool useOfflineTimeout = data.exerciseEndTime < loadTimeUTC;
						ExerciseFlags flags = useOfflineTimeout
							? ExerciseFlags.Restored | ExerciseFlags.EndsInOffline
							: ExerciseFlags.Restored;

						CharacterStartExerciseEvent.Send(this, equipment, data.workoutExercise,
							data.exerciseInitiator,
							data.exerciseTotalTime >= float.MaxValue
								? TimeSpan.MaxValue
								: TimeSpan.FromSeconds(data.exerciseTotalTime),
							flags, animationTimeMultiplier);
						SetTask(new TaskExercise(this, equipment, DateTime));

						if (flags.HasFlag(ExerciseFlags.EndsInOffline))
						{
							bool refused;
							if (TryToEndExercise(out refused, flags))
							{
								// After a real end, the root task restarts. After a refusal, the
								// exercise keeps running under its TaskExercise.
								if (!refused)
								{
									ResetTasks();
								}

								return;
							}
						}
						else
							return;
					}
				}

				AbortExercise();
			}
			else
			{
				Debug.LogErrorFormat(
					"Trying to end exercise for person {0} ({1}) when he at wrong state: {2}.",
					id, name, state);
			}
		}

		/// <summary>
		/// A random multiplier within the balance range, clamped to at least Mathf.Epsilon so it is
		/// always positive.
		/// </summary>
		private float CalculateExerciseAnimationSpeed()
		{
			return Math.Max(Mathf.Epsilon,
				UnityEngine.Random.Range(
					DataTables.instance.balanceData.Characters.exerciseSpeedMultiplierMin,
					DataTables.instance.balanceData.Characters.exerciseSpeedMultiplierMax));
		}

		/// <summary>
		/// Acts only on pending or running exercises. The equipment is released if it can still be
		/// found, and the exercise fields are cleared in either case before the state returns to
		/// Idle.
		/// </summary>
		private void AbortExercise()
		{
			if (data.state == PersonState.WorkoutPending || data.state == PersonState.Workout)
			{
				Equipment equipment;
				if (data.workoutEquipmentId != EquipmentData.InvalidId &&
				    EquipmentManager.equipment.TryGetValue(data.workoutEquipmentId, out equipment))
				{
					equipment.AbortExercise();
				}

				data.workoutEquipmentId = EquipmentData.InvalidId;
				data.workoutExercise = null;
				data.exerciseTotalTime = 0;
				data.exerciseEndTime = DateTime.MinValue;
				ChangeState(PersonState.Idle);
			}
		}

		/// <summary>
		/// Deselects the person and restarts its root task.
		/// </summary>
		public virtual void DoSkipExercise()
		{
			PersonManager.DeselectCharacterIfSelectedRequest(id);
			ResetTasks();
		}

		/// <summary>
		/// Leaving, Sentenced, ExerciseComplete and every other state go to the lobby. A queued
		/// person is sent to the zone for its current queue index. When it is not in the queue, or
		/// RoomManager gives no zone, it goes to the spawn zone instead.
		/// </summary>
		private CharacterDestination GetFallbackDestination()
		{
			switch (state)
			{
				case PersonState.Leaving:
				case PersonState.Sentenced:
				case PersonState.ExerciseComplete:
					return new CharacterDestination(lobbyRoomZoneName);
				case PersonState.InQueue:
					int queueIndex = RoomManager.GetQueueIndex(this);
					if (queueIndex >= 0)
					{
						string zoneName;
						bool shouldRun;
						if (RoomManager.GetPersonQueueCandidateZoneName(this, queueIndex, out zoneName, out shouldRun))
							return new CharacterDestination(zoneName);
					}

					return new CharacterDestination(spawnRoomZoneName);
				default:
					return new CharacterDestination(lobbyRoomZoneName);
			}
		}

		/// <summary>
		/// Zone names are supplied by each concrete subclass. The spawn, despawn and lobby names
		/// are used above for births, departures, entry and fallbacks.
		/// </summary>
		public abstract string spawnRoomZoneName { get; }
		public abstract string despawnRoomZoneName { get; }
		public abstract string lobbyRoomZoneName { get; }
		public abstract string idleZoneName { get; }
	}
}
