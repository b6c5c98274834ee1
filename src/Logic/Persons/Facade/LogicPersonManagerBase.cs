/*
 * Keeps the gym's persons in a collection keyed by id, alongside a save model whose PersonsData
 * list holds each person's data. Every creation or conversion updates both and dispatches a save
 * request. Once OnGameStarted runs, a coroutine updates every person's task each frame and then
 * removes the persons sentenced during that frame, together with their saved data. Selection,
 * kicking, quest claiming and skip-all return false or do nothing here, and subclasses override
 * them. Appearance generation shares one routine that takes its random source as a parameter, so
 * trainers get seeded looks and other persons get Unity random ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Presentation.Facades.Interfaces;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.Logic.Persons.Facade
{
	/// <summary>
	/// The persons of the gym and their saved data (the "Characters" save component). It creates
	/// every kind of person, turns visitors into sportsmen, juice bar customers and trainer
	/// clients, runs the persons' tasks every frame once the game has started and removes the
	/// sentenced ones at the end of the frame. The base is the read-only manager of a visited gym:
	/// nobody is selected, kicked or skipped there.
	/// </summary>
	public abstract class LogicPersonManagerBase : LogicComponent<IPresentationPersonManager, ILogicPersonManager>,
		ILogicPersonManager, IPersistent<CharactersSaveModel>
	{
		/// <summary>
		/// Level given to new juicers and sportsmen.
		/// </summary>
		private const int DefaultLevel = 100;
		/// <summary>
		/// Base seed for trainer looks; trainer n always uses 7919 + n.
		/// </summary>
		private const int TrainerAppearanceSeed = 7919;

		/// <summary>
		/// Live persons keyed by id. Their data objects are kept in persistentData.PersonsData.
		/// </summary>
		private readonly PersonsCollection persons_ = new PersonsCollection();
		/// <summary>
		/// The three skip settings are built lazily on first read, so the balance data must be
		/// loaded before any of them is read.
		/// </summary>
		private ISkipSettings exerciseSkipSettings;
		private ISkipSettings exerciseSkipSettingsNoFree;
		private ISkipSettings skipAllSkipSettings;
		private IEnumerator updateJob;

		/// <summary>
		/// Ids to remove at the end of the current update pass. KillCharacterRequest adds to it,
		/// RemoveSentencedPersons empties it, and duplicates are avoided on every add.
		/// </summary>
		protected readonly List<int> sentencedPersons = new List<int>();
		/// <summary>
		/// Starts as an empty model, which is replaced on Deserialize and by Reinit.
		/// </summary>
		protected CharactersSaveModel persistentData = NewSaveModel();

		[Inject] public IPlayerProfileManager PlayerProfile { get; set; }
		[Inject] public ISkipStrategy SkipStrategy { get; set; }

		public event Action<int, PersonState, PersonState> CharacterStateChangedEvent;

		public PersonsCollection persons => persons_;

		/// <summary>
		/// With no selection support, these always report InvalidId and false.
		/// </summary>
		public virtual int selectedCharacterId => PersonData.InvalidId;

		public virtual bool hasSelection => false;

		public int sportsmenCapacityLevel
		{
			get { return persistentData.SportsmenStorageLevel; }
			set
			{
				// Every change is saved in the same frame.
				persistentData.SportsmenStorageLevel = value;
				SaveRequested.Dispatch(SaveType.OnThisFrame);
			}
		}

		public ISkipSettings ExerciseSkipSettings => exerciseSkipSettings
			?? (exerciseSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.Characters.exerciseSkipSettings));

		/// <summary>
		/// Uses the same cost per minute and ratio as the exercise settings, with the free-skip
		/// threshold set to 0, so no skip here is ever free.
		/// </summary>
		public ISkipSettings ExerciseSkipSettingsNoFree => exerciseSkipSettingsNoFree
			?? (exerciseSkipSettingsNoFree = new CustomSkipSettings
			{
				SkipCostPerMinute = ExerciseSkipSettings.SkipCostPerMinute,
				FreeSkipThreshold = 0f,
				SkipRatio = ExerciseSkipSettings.SkipRatio
			});

		public ISkipSettings SkipAllSkipSettings => skipAllSkipSettings
			?? (skipAllSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.Characters.skipAllSkipSettings));

		/// <summary>
		/// The sum of what skipping costs for every visitor who can skip his quest.
		/// </summary>
		public Cost SkipCostForAllVisitors
		{
			get
			{
				// Returns null when no visitor can skip. Otherwise the costs are summed: visitors
				// costing 2, 3 and 5, for example, give a bucks-only cost of 10.
				PersonVisitor[] visitors = persons.Values.OfType<PersonVisitor>().Where(visitor => visitor.CanSkipAll).ToArray();
				if (visitors.Length == 0)
					return null;

				return new Cost(Cost.CostType.BucksOnly, visitors.Sum(visitor => visitor.SkipAllCost));
			}
		}

		public Priority LoadPriority => Priority.Low;

		public Person GetPerson(int id)
		{
			Person person;
			// Returns null for an unknown id.
			return persons.TryGetValue(id, out person) ? person : null;
		}

		public abstract PersonVisitor CreateVisitor(RoomType roomName, Person.EntranceMode entranceMode,
			string spawnZoneName = null, List<VisitorQuestObjectiveData> predefined = null);

		public PersonJuicer CreateJuicer(RoomType roomName, Person.EntranceMode entranceMode)
		{
			// The proposed key serves as both the person's id and the id of its juice quest.
			int key = persons.ProposeKey();
			var data = new PersonJuicerData(key, DefaultLevel, roomName, new JuiceQuestData(key));
			// Juicers and passersby get a random gender and body type, and their name is generated
			// to match that gender.
			RandomizeAppearance(ref data.appearance, PersonAppearance.ViewType.Gym, true, true);
			data.name = GenerateRandomName(data.appearance.gender, true);

			var juicer = new PersonJuicer(data);
			AddNewPerson(juicer, data, null, entranceMode);
			return juicer;
		}

		public PersonPasserby CreatePasserby(RoomType roomName, Person.EntranceMode entranceMode, string spawnZoneName)
		{
			int key = persons.ProposeKey();
			var data = new PersonPasserbyData(key, roomName);
			RandomizeAppearance(ref data.appearance, PersonAppearance.ViewType.Gym, true, true);
			data.name = GenerateRandomName(data.appearance.gender, true);

			var passerby = new PersonPasserby(data);
			AddNewPerson(passerby, data, spawnZoneName, entranceMode);
			return passerby;
		}

		/// <summary>
		/// The trainer hired as number n (0 first) has the n-th trainer looks and the n-th name of
		/// the trainer names table, and slots for as many clients as his top level allows.
		/// </summary>
		public PersonTrainer CreateTrainer(RoomType roomName, Person.EntranceMode entranceMode)
		{
			int key = persons.ProposeKey();
			// The trainer index is the number of trainers already present. With two trainers, for
			// example, the new one gets index 2, appearance seed 7921 and trainer name entry 3.
			int trainerIdx = persons.Values.OfType<PersonTrainer>().Count();
			// The number of client slots is the largest clients value across all trainer levels.
			var data = new PersonTrainerData(key, roomName, DataTables.instance.trainerLevels.Max(row => row.clients));
			data.appearance = GetTrainerAppearance(trainerIdx);
			// trainerNames is read at index trainerIdx + 1, so the first trainer uses entry 1.
			data.name = DataTables.instance.trainerNames[trainerIdx + 1].name;

			var trainer = new PersonTrainer(data);
			AddNewPerson(trainer, data, null, entranceMode);
			return trainer;
		}

		public PersonSportsman CreateSportsman(RoomType roomName, Person.EntranceMode entranceMode, SportsmanType sportsmanType,
			PersonAppearance.Gender gender, string name = null, string spawnZoneName = null)
		{
			var appearance = new PersonAppearance { gender = gender };
			// The caller's gender is kept and the body type is not randomized, because the second
			// overload always sets it to Strong.
			RandomizeAppearance(ref appearance, PersonAppearance.ViewType.Sport, false, false);
			return CreateSportsman(roomName, entranceMode, sportsmanType, appearance, name, spawnZoneName);
		}

		public PersonSportsman CreateSportsman(RoomType roomName, Person.EntranceMode entranceMode, SportsmanType sportsmanType,
			PersonAppearance appearance, string name = null, string spawnZoneName = null)
		{
			int key = persons.ProposeKey();
			var data = new PersonSportsmanData(key, DefaultLevel, roomName, sportsmanType);
			data.appearance = appearance;
			data.appearance.bodyType = PersonAppearance.BodyType.Strong;
			// A given name takes precedence; otherwise a full name is generated for the
			// appearance's gender.
			data.name = name ?? GenerateRandomName(appearance.gender, true);

			var sportsman = new PersonSportsman(data);
			AddNewPerson(sportsman, data, spawnZoneName, entranceMode);
			return sportsman;
		}

		public PersonSportsman BecameSportsman(PersonVisitor visitor, SportsmanType sportsmanType, RoomType roomName,
			Person.EntranceMode entranceMode)
		{
			PersonVisitorData oldData;
			PersonSportsmanData newData;
			// The visitor builds its replacement and returns both the old and new data, so
			// ReplacePerson can put the new data into the old data's place.
			PersonSportsman sportsman = visitor.BecameSportsman(sportsmanType, out oldData, out newData);
			ReplacePerson(visitor, oldData, sportsman, newData);
			sportsman.OnConverted(roomName, entranceMode);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			return sportsman;
		}

		public PersonJuicer BecameJuicer(PersonVisitor visitor, RoomType roomName, Person.EntranceMode entranceMode)
		{
			PersonVisitorData oldData;
			PersonJuicerData newData;
			PersonJuicer juicer = visitor.BecameJuicer(out oldData, out newData);
			ReplacePerson(visitor, oldData, juicer, newData);
			juicer.OnConverted(roomName, entranceMode);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			return juicer;
		}

		public PersonTrainerClient BecameTrainerClient(PersonVisitor visitor)
		{
			PersonVisitorData oldData;
			PersonTrainerClientData newData;
			PersonTrainerClient client = visitor.BecameTrainerClient(out oldData, out newData);
			ReplacePerson(visitor, oldData, client, newData);
			// A trainer client stays in the visitor's room and does not move on conversion.
			client.OnConverted(visitor.roomType, Person.EntranceMode.NoMove);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			return client;
		}

		public IEnumerable<PersonSportsman> GetSportsmen()
		{
			return persons.Values.OfType<PersonSportsman>();
		}

		public int GetSportsmanCount(SportsmanType? sportsmanType, string roomName, params PersonState[] states)
		{
			// roomName compares against the sportsman's room name as a string, and null matches
			// any room.
			return GetSportsmen().Count(sportsman => IsSportsmanMatching(sportsman, sportsmanType, roomName, states));
		}

		public PersonSportsman GetSportsman(SportsmanType? sportsmanType, RoomType roomName, params PersonState[] states)
		{
			// Unused stands for any room.
			string room = roomName == RoomType.Unused ? null : roomName.ToString();
			return GetSportsmen().FirstOrDefault(sportsman => IsSportsmanMatching(sportsman, sportsmanType, room, states));
		}

		public int RemoveSportsmen(SportsmanType sportsmanType, int count)
		{
			int removed = 0;
			// Works on a copy of the list, because Quit changes sportsmen while the loop runs.
			foreach (PersonSportsman sportsman in GetSportsmen().Where(s => s.sportsmanType == sportsmanType).ToArray())
			{
				if (removed >= count)
					break;

				// Sportsmen that cannot leave, or are already leaving, neither count nor use up
				// the requested amount.
				if (!sportsman.CanLeaveRoom || sportsman.state == PersonState.Leaving)
					continue;

				DeselectCharacterIfSelectedRequest(sportsman.id);
				sportsman.Quit();
				// Only a sportsman that actually switched to Leaving counts. With a count of 2 and
				// three eligible sportsmen, for example, the loop stops after two.
				if (sportsman.state == PersonState.Leaving)
					removed++;
			}

			if (removed > 0)
				SaveRequested.Dispatch(SaveType.OnThisFrame);

			return removed;
		}

		public void KillCharacterRequest(int id)
		{
			Person person = GetPerson(id);
			if (person == null)
				return;

			DeselectCharacterIfSelectedRequest(id);
			// The person is only marked here. It leaves the collection and the save at the end of
			// the next update pass.
			person.Kill();
			if (!sentencedPersons.Contains(id))
				sentencedPersons.Add(id);
		}

		/// <summary>
		/// These do nothing in the base, matching a gym where nobody can be selected, kicked or
		/// skipped.
		/// </summary>
		public virtual bool SelectCharacterRequest(int id)
		{
			return false;
		}

		public virtual void DeselectCharacterIfSelectedRequest(int id)
		{
		}

		public virtual void SetCharactersSelectionMode(bool allowSelection)
		{
		}

		public virtual bool KickRequest(int id)
		{
			return false;
		}

		public virtual bool ClaimQuestRequest(int id)
		{
			return false;
		}

		public virtual bool ClaimQuestRequest(Person person)
		{
			return false;
		}

		public virtual bool SkipAll()
		{
			return false;
		}

		public string GenerateRandomName(PersonAppearance.Gender gender, bool withLastName)
		{
			bool male = gender == PersonAppearance.Gender.Male;
			string firstName = PickName(male ? DataTables.instance.personFirstNamesMale : DataTables.instance.personFirstNamesFemale);
			if (!withLastName)
				return firstName;

			string lastName = PickName(male ? DataTables.instance.personLastNamesMale : DataTables.instance.personLastNamesFemale);
			// An empty last-name table gives just the first name, without a trailing space.
			return string.IsNullOrEmpty(lastName) ? firstName : firstName + " " + lastName;
		}

		public PersonAppearance GetTrainerAppearance(int trainerIdx)
		{
			// A new seeded System.Random each call means the same trainer index always yields the
			// same gender and looks.
			var random = new System.Random(TrainerAppearanceSeed + trainerIdx);
			var appearance = new PersonAppearance
			{
				gender = (PersonAppearance.Gender) random.Next(0, 2)
			};
			// random.Next(min, max) matches the delegate FillAppearance expects, excluding max
			// just like Random.Range.
			FillAppearance(ref appearance, PersonAppearance.ViewType.Trainer, false, false, random.Next);
			return appearance;
		}

		/// <summary>
		/// Gives the appearance random looks of the view type: a race, the outfit parts and, when
		/// asked, a gender and a body type.
		/// </summary>
		protected void RandomizeAppearance(ref PersonAppearance appearance, PersonAppearance.ViewType viewType,
			bool randomizeGender, bool randomizeBodyType)
		{
			// Unity's integer Random.Range is used here, so these looks differ on every call.
			FillAppearance(ref appearance, viewType, randomizeGender, randomizeBodyType, Random.Range);
		}

		protected override void PreStart()
		{
			base.PreStart();
			// The state-changed handler is subscribed here and unsubscribed in CleanUp.
			StaticEvent<Events.CharacterStateChangedEvent.Delegate, Person, PersonState, PersonState>.Event += OnCharacterStateChanged;
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			StaticEvent<Events.CharacterStateChangedEvent.Delegate, Person, PersonState, PersonState>.Event -= OnCharacterStateChanged;
			if (updateJob != null)
			{
				Coroutiner.StopCoroutine(updateJob);
				updateJob = null;
			}
		}

		public override void OnGameStarted(bool isInitialSave)
		{
			base.OnGameStarted(isInitialSave);
			// Persons are not updated until the game has started, because the update coroutine
			// begins only here.
			updateJob = UpdateJob();
			Coroutiner.StartCoroutine(updateJob);
		}

		/// <summary>
		/// Starts over with nobody in the gym.
		/// </summary>
		protected virtual void Reinit()
		{
			// Only the save model and the sentenced list are reset; OnLoadSkipped clears the
			// persons before calling this.
			persistentData = NewSaveModel();
			sentencedPersons.Clear();
		}

		public abstract void OnLoaded(bool success);

		public abstract void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC);

		void IPersistent.OnPreLoad()
		{
			// Runtime persons are cleared before loading, while persistentData stays until
			// Deserialize replaces it.
			persons.Clear();
			sentencedPersons.Clear();
		}

		void IPersistent.InitDefaultData()
		{
			persistentData = NewSaveModel();
		}

		void IPersistent.OnLoadSkipped()
		{
			persons.Clear();
			Reinit();
		}

		CharactersSaveModel IPersistent<CharactersSaveModel>.Serialize()
		{
			// Returns the live model, the same instance that AddNewPerson, ReplacePerson and
			// RemoveSentencedPersons change.
			return persistentData;
		}

		bool IPersistent<CharactersSaveModel>.Deserialize(CharactersSaveModel save)
		{
			// A null save fails the load. A save without a persons list gets an empty one, so
			// later Add and Remove calls do not fail.
			if (save == null)
				return false;

			persistentData = save;
			if (persistentData.PersonsData == null)
				persistentData.PersonsData = new List<PersonData>();

			return true;
		}

		private static CharactersSaveModel NewSaveModel()
		{
			return new CharactersSaveModel { PersonsData = new List<PersonData>() };
		}

		private static bool IsSportsmanMatching(PersonSportsman sportsman, SportsmanType? sportsmanType, string roomName, PersonState[] states)
		{
			// A null type, a null room or an empty state list matches any value.
			return (sportsmanType == null || sportsman.sportsmanType == sportsmanType.Value) &&
			       (roomName == null || sportsman.roomName == roomName) &&
			       (states == null || states.Length == 0 || states.Contains(sportsman.state));
		}

		private static string PickName(Dictionary<int, PersonName> names)
		{
			if (names == null || names.Count == 0)
				return string.Empty;

			// Picks one entry uniformly by its position among the dictionary's values. Missing or
			// empty tables give an empty string.
			return names.Values.ElementAt(Random.Range(0, names.Count)).name;
		}

		/// <summary>
		/// random(min, max) gives a whole number from min up to max, max excluded.
		/// </summary>
		private static void FillAppearance(ref PersonAppearance appearance, PersonAppearance.ViewType viewType,
			bool randomizeGender, bool randomizeBodyType, Func<int, int, int> random)
		{
			Array races = Enum.GetValues(typeof(PersonAppearance.Race));
			Array bodyTypes = Enum.GetValues(typeof(PersonAppearance.BodyType));

			appearance.viewType = viewType;
			if (randomizeGender)
				appearance.gender = (PersonAppearance.Gender) random(0, 2);
			if (randomizeBodyType)
				appearance.bodyType = (PersonAppearance.BodyType) bodyTypes.GetValue(random(0, bodyTypes.Length));
			appearance.race = (PersonAppearance.Race) races.GetValue(random(0, races.Length));

			// A ref parameter cannot be used inside a lambda in C#, so the filter works on this
			// copy of the appearance.
			PersonAppearance looks = appearance;
			// A costume fits when its view type and race match, or it accepts any, and its gender
			// matches exactly. Missing costume data counts as none.
			Costume[] costumes = (DataTables.instance.costumes ?? new Costume[0])
				.Where(c => (c.anyViewType || c.viewType == looks.viewType) && c.gender == looks.gender &&
				            (c.anyRace || c.race == looks.race))
				.ToArray();

			var parts = new List<PersonAppearance.BodyPart>();
			// Each part type gets one costume, picked at random from its matching choices; three
			// matching hats, for example, call random(0, 3). Part types with no match get no part.
			foreach (var group in costumes.GroupBy(c => c.partType))
			{
				Costume[] choices = group.ToArray();
				Costume costume = choices[random(0, choices.Length)];
				parts.Add(new PersonAppearance.BodyPart
				{
					partType = group.Key,
					textureId = costume.textureId,
					meshId = costume.meshId
				});
			}

			appearance.parts = parts.ToArray();
		}

		private void AddNewPerson(Person person, PersonData data, string spawnZoneName, Person.EntranceMode entranceMode)
		{
			// The data is saved, the person is injected before it joins the collection, then
			// OnCreated and OnPostCreate run in that order.
			persistentData.PersonsData.Add(data);
			Binder.injector.Inject(person);
			persons.Add(person.id, person);

			person.OnCreated(spawnZoneName);
			person.OnPostCreate(entranceMode);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		private void ReplacePerson(Person oldPerson, PersonData oldData, Person newPerson, PersonData newData)
		{
			DeselectCharacterIfSelectedRequest(oldPerson.id);

			// The new data takes the old data's index in the save list, or is appended if the old
			// data is missing.
			int index = persistentData.PersonsData.IndexOf(oldData);
			if (index >= 0)
				persistentData.PersonsData[index] = newData;
			else
				persistentData.PersonsData.Add(newData);

			// Overwrites the entry under the new person's id in the collection.
			persons[newPerson.id] = newPerson;
			CharacterTypeChangedEvent.Send(newPerson);
		}

		private void OnCharacterStateChanged(Person person, PersonState oldState, PersonState newState)
		{
			CharacterStateChangedEvent?.Invoke(person.id, oldState, newState);
		}

		private IEnumerator UpdateJob()
		{
			while (true)
			{
				float dt = Time.deltaTime;
				// Iterates over a copy, so persons created or converted during their updates do
				// not break the loop.
				foreach (Person person in persons.Values.ToArray())
				{
					// Sentenced persons are not updated while they wait for removal.
					if (person.state != PersonState.Sentenced)
						person.UpdateTask(dt);
				}

				// Removal runs in the same frame, after every person has been updated.
				RemoveSentencedPersons();
				yield return null;
			}
		}

		private void RemoveSentencedPersons()
		{
			// Adds persons that reached Sentenced without going through KillCharacterRequest.
			foreach (Person person in persons.Values.Where(p => p.state == PersonState.Sentenced).ToArray())
			{
				if (!sentencedPersons.Contains(person.id))
					sentencedPersons.Add(person.id);
			}

			if (sentencedPersons.Count == 0)
				return;

			foreach (int id in sentencedPersons.ToArray())
			{
				Person person;
				if (persons.TryGetValue(id, out person))
				{
					persons.Remove(id);
					// Destroy returns the person's data, which is then removed from the save list.
					PersonData data = person.Destroy();
					persistentData.PersonsData.Remove(data);
				}
			}

			// Emptied after a pass, and the removals are saved in this frame.
			sentencedPersons.Clear();
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}
	}
}
