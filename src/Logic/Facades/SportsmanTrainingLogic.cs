/*
 * Starts exercises for sportsmen on a chosen piece of equipment and relays the end of any
 * sportsman's exercise. Train picks a sportsman, resolves the exercise tier from the equipment's
 * estate type, and checks the equipment and storage. It spends one resource only after the
 * sportsman accepts the equipment. PreStart subscribes to the static exercise-ended event, CleanUp
 * unsubscribes, and the handler raises OnExerciseFinish, which LogicSportsmen uses to refresh its
 * view. QuickPurchaseSportsmen buys a sportsman of an exercise's source type for bucks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Facades;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Facades {

    public class SportsmanTrainingLogic : LogicComponent<SportsmanTrainingPresenter, SportsmanTrainingLogic> {

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public LogicSportAgency LogicSportAgency { get; set; }

        [Inject]
        public LogicSportsmen LogicSportsmen { get; set; }

        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        //-------

		public event Action OnExerciseFinish;

		//-------

		protected override void PreStart() {
			base.PreStart();
			MyGym.Core.EventSystem.StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, ExerciseInitiator, ExerciseFlags>.Event += OnCharacterEndedExerciseEvent;
		}

		protected override void CleanUp() {
			base.CleanUp();
			MyGym.Core.EventSystem.StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, ExerciseInitiator, ExerciseFlags>.Event -= OnCharacterEndedExerciseEvent;
		}


        //----

		//returns exercises that use in needed equip
		public List<SportExercise> GetExercisesForEquip(int estateEquipId) {
			// Matches on equipmentId; an id with no exercises gives an empty list.
			return DataTables.instance.sportExercises.Where(e => e.equipmentId == estateEquipId).ToList();
		}

		/// <summary>
		/// Needs at least one unit of the exercise's resource and, in any room, one sportsman of
		/// the source type who is entering, idle or done with an exercise.
		/// </summary>
		public bool HasResourcesForExercise(SportExercise exercise) {
			int storageResources = Storage.GetResourcesCount(exercise.needResource);
			int sportsmenCount = LogicSportsmen.GetSportsmanCount(exercise.trainFrom, null,
				PersonState.Entering, PersonState.Idle, PersonState.ExerciseComplete);
			return ((sportsmenCount > 0) && (storageResources > 0));
		}

		public bool Train(SportExercise sportExercise, int equipmentId, int preferedCharacterId, bool noResourceSpending = false) {
			PersonSportsman sportsman = null;
			// A preferred sportsman is kept only if idle and already of the exercise's source
			// type; otherwise another one is searched for.
			if (preferedCharacterId != PersonData.InvalidId) {
				sportsman = LogicSportsmen.GetMember(preferedCharacterId);
				if(sportsman != null) {
					if((sportsman.idleType != Person.IdleType.Idle) || (sportsman.sportsmanType != sportExercise.trainFrom)) {
						sportsman = null;
					}
				}
			}
			if (sportsman == null) {
				// The fallback searches the active room for the source type in the same three
				// states that HasResourcesForExercise counts.
				sportsman = LogicSportsmen.GetSportsman(sportExercise.trainFrom,
					RoomManager.ActiveRoom.Type,
					PersonState.Entering, PersonState.Idle, PersonState.ExerciseComplete);
			}
			if (sportsman != null) {

				EstateType equipmentEstateType;
				if (!DataTables.instance.estateTypes.TryGetValue(sportExercise.equipmentId, out equipmentEstateType)) {
					Debug.LogErrorFormat("No suitable Estate Type found! Sport Exercise id: {0}, Estate Type ID: {1}.", sportExercise.id, sportExercise.equipmentId);
					return false;
				}
				// exerciseTier indexes the estate type's exercise list and must fall within it.
				if (sportExercise.exerciseTier < 0 || sportExercise.exerciseTier >= equipmentEstateType.exercises.Count()) {
					Debug.LogErrorFormat("Wrong exercise tier! Sport Exercise id: {0}, Exercise Tier: {1}.", sportExercise.id, sportExercise.exerciseTier);
					return false;
				}
				Exercise exercise = equipmentEstateType.exercises[sportExercise.exerciseTier];

				Equipment equipment;
				EquipmentManager.equipment.TryGetValue(equipmentId, out equipment);

				// The equipment must exist, be idle and be of the estate type the exercise names.
				if (equipment == null || (equipment.state != EquipmentState.Idle) || (equipment.estateType.id != equipmentEstateType.id)) {
					Debug.LogErrorFormat("Cannot find suitable equipment! Estate Type ID: {0}, Room: {1}.", sportExercise.equipmentId, RoomManager.ActiveRoom);
					return false;
				}

				// noResourceSpending skips both this resource check and the later spend.
				if ((!noResourceSpending) && (!HasResourcesForExercise(sportExercise))) {
					Debug.LogErrorFormat("Haven't resources but try to train exercise {0}.", sportExercise.id);
					return false;
				}

				// The resource is spent only after the sportsman accepts the equipment, so a
				// refusal costs nothing.
				if (sportsman.TryToUseEquipment(equipment, exercise, sportExercise)) {
					if (!noResourceSpending) {
						if (Storage.SpendResource(sportExercise.needResource, new MoneyInfo(string.Empty, string.Empty))) {
							Analytics.SpendMoneyEvent("SportResource", 1, new MoneyInfo("Training", sportExercise.sportLocNameId));
						} else {
							Debug.LogErrorFormat("Failed to spend resource for training sportsmen: {0}", sportExercise.needResource);
							return false;
						}
					}
					return true;
				} else {
					Debug.LogError("Sportsman refused to use equipment!");
					return false;
				}				
			} else {
				Debug.LogErrorFormat("No suitable sportman found! SportType: {0}, Room: {1}, State(s): {2}.", sportExercise.trainFrom, RoomManager.ActiveRoom, new PersonState[] { PersonState.Entering, PersonState.Idle, PersonState.ExerciseComplete });
			}
			return false;
		}

		public bool QuickPurchaseSportsmen(Cost sportsmenCost, SportExercise exercise) {
			if (PlayerProfile.SpendMoney(sportsmenCost.ToItemPrice(), new MoneyInfo("Sportsmen", "exercise purchase"), false)) {
				// Creates a female sportsman at the quick spawn zone, using the exercise's source
				// type as the analytics label.
				int id = LogicSportsmen.CreateSportsman(exercise.trainFrom, PersonAppearance.Gender.Female, new MoneyInfo("BuyWithBucks", exercise.trainFrom.ToString()), spawnZoneName: "sportsman_spawn_quick");
				return (id != PersonData.InvalidId);
			}
			return false;
		}

		//------------

		void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, 
			ExerciseInitiator initiator, ExerciseFlags flags) {
			// Persons who are not sportsmen are ignored.
			PersonSportsman sportsman = person as PersonSportsman;
			if (sportsman != null) {
				OnExerciseFinish?.Invoke();
			}
		}
	}
}
