/*
 * Manages the sportsmen attached to the sport club room. It reads and counts them through the
 * person manager, creates, converts, removes and selects them, and refreshes the presenter's HUD
 * after each change. Roster capacity comes from a data table row chosen by a capacity level stored
 * on the person manager, and buying the next level spends the resources listed in the following
 * row. Start resolves the sport club room name, so the feature state stays unlockable until it has
 * run. It listens to SportsmanTrainingLogic for finished exercises and to failed visitor transfers
 * to refresh the view or warn that the room is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Facades;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Facades {
    public class LogicSportsmen : LogicComponent<PresentationSportsmen, LogicSportsmen> {

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IPersonManager PersonManager { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        /// <summary>
        /// Calls the person manager on every access, so each use reflects the current roster.
        /// </summary>
        public IEnumerable<PersonSportsman> members {
            get { return PersonManager.GetSportsmen (); }
        }
        /// <summary>
        /// The first number counts members who are not Sentenced or Leaving. For example, 7 seated
        /// members against a row with capacity 10 reads 7/10.
        /// </summary>
        public string countRatio {
            get { return ActualSportsmenCount () + "/" + GetSportsmenCapacity().ToString(); }
        }
        /// <summary>
        /// Priced from the table row after the current level.
        /// </summary>
        public Cost expandCost {
            get { return GetExpandCost(); }
        }
        /// <summary>
        /// Returns -1 when the current level is already the last table row.
        /// </summary>
        public int nextCapacity {
            get { return GetNextCapacity(); }
        }

        /// <summary>
        /// One group from GetSportsmenTypes: how many sportsmen of one type are, or are not,
        /// training.
        /// </summary>
        public struct SportsmenSelection {
            public bool isTraining;
            public SportsmanType sportsmanType;
            public int count;
        }

        //--------------

        SportsmenStorageCapacity[] tableCapacity {
            get { return DataTables.instance.sportsmenStorageCapacity; }
        }

        /// <summary>
        /// Index into tableCapacity, stored on the person manager rather than on this component.
        /// </summary>
        int level {
            get { return PersonManager.sportsmenCapacityLevel; }
            set { PersonManager.sportsmenCapacityLevel = value; }
        }

		public int selectedCharacter {
			get { return PersonManager.selectedCharacterId; }
		}

        string roomName;
        public string RoomName { get => roomName; }

		/// <summary>
		/// Checks run in order: unresolved room name, expanded room, skip under way, then player
		/// level against the next expand level. The first check that matches decides the result.
		/// </summary>
		public CanUseFeatureResult CanUseMyFeature {
			get {
				if(roomName == null) {
					return new CanUseFeatureResult(CanUseFeatureResult.ResultType.AvailableForUnlock);
				}
				var room = RoomManager.Get<SportClubRoom>();
				// Any expand level above zero means the club is built and can be used.
				if (room.ExpandLevel != 0) {
					return new CanUseFeatureResult(CanUseFeatureResult.ResultType.CanUse);
				}
				ISkippable skip = room.Skippable;
				// An active skip means the unlock is already in progress.
				if (skip != null && skip.SkipMode != SkipMode.None) {
					return new CanUseFeatureResult(CanUseFeatureResult.ResultType.Pending);
				}
				int necessaryLevel = room.GetNextExpandLevel();
				if(PlayerProfile.level >= necessaryLevel) {
					return new CanUseFeatureResult(CanUseFeatureResult.ResultType.AvailableForUnlock);
				}
				return new CanUseFeatureResult(CanUseFeatureResult.ResultType.LockedNeededLevel, necessaryLevel);
			}
		}

		/// <summary>
		/// Leaving and Sentenced members do not hold a seat. For example, capacity 10 with 12
		/// members, 3 of them leaving, gives 9, so transfers are still accepted.
		/// </summary>
		public bool acceptsTransfers {
			get {
                int excluded = GetSportsmanCount(null, null,
                    PersonState.Leaving, PersonState.Sentenced);
                return GetSportsmenCapacity() > members.Count() - excluded;
			}
		}

		//------------------

		protected override void Subscribe(PresentationSportsmen presenter) {
			// The training logic may be missing from the binder, so the handler is attached only
			// when an instance is found.
			SportsmanTrainingLogic sportsmanTrainingLogic = Binder.GetInstance<SportsmanTrainingLogic>();
			if (sportsmanTrainingLogic != null) {
				sportsmanTrainingLogic.OnExerciseFinish += OnExerciseFinish;
			}
		}

		protected override void Start() {
			// This is a static event; CleanUp removes the handler so the component does not stay
			// subscribed.
			MyGym.Core.EventSystem.StaticEvent<CharacterCannotTransferEvent.Delegate, Person, string, Type>.Event += OnCharacterCannotTransferEvent;
			roomName = RoomManager.GetRoomNameOfType(RoomType.SportClub);
		}

		protected override void CleanUp() {
			SportsmanTrainingLogic sportsmanTrainingLogic = Binder.GetInstance<SportsmanTrainingLogic>();
			if (sportsmanTrainingLogic != null) {
				sportsmanTrainingLogic.OnExerciseFinish -= OnExerciseFinish;
			}
			MyGym.Core.EventSystem.StaticEvent<CharacterCannotTransferEvent.Delegate, Person, string, Type>.Event -= OnCharacterCannotTransferEvent;
		}

        //-----------------

		public int CreateSportsman(SportsmanType sportsmanType, PersonAppearance.Gender gender, MoneyInfo info, string name = null, string spawnZoneName = null) {
			// Paid creation records one sportsman in analytics before creating it.
			Analytics.AddMoneyEvent("Sportsmen", 1, info, false);
			PersonSportsman sportsman = PersonManager.CreateSportsman(RoomType.SportClub, Person.EntranceMode.ImmediateEntranceFast, sportsmanType, gender,name, spawnZoneName);
			presenter.UpdateHUD();
			return sportsman.id;
		}

		/// <summary>
		/// This overload takes a fixed appearance and records no money event.
		/// </summary>
		public int CreateSportsman(SportsmanType sportsmanType, PersonAppearance appearance, string name = null, string spawnZoneName = null) {
			PersonSportsman sportsman = PersonManager.CreateSportsman(RoomType.SportClub, Person.EntranceMode.ImmediateEntranceFast, sportsmanType, appearance, name, spawnZoneName);
			presenter.UpdateHUD();
			return sportsman.id;
		}

		/// <summary>
		/// Returns null and converts nobody when the roster has no free seat.
		/// </summary>
		public PersonSportsman BecameSportsman(PersonVisitor visitor, SportsmanType sportsmanType) {
			if (acceptsTransfers) {
				PersonSportsman sportsman = PersonManager.BecameSportsman(visitor, sportsmanType, RoomType.SportClub, Person.EntranceMode.ImmediateEntranceFast);
				presenter.UpdateHUD();
				return sportsman;
			} else {
				return null;
			}
		}

		/// <summary>
		/// The person manager may remove fewer than requested; analytics and the return value both
		/// use the actual number removed.
		/// </summary>
		public int RemoveSportsmen(SportsmanType sportsmanType, int count, MoneyInfo info) {
			int removed = PersonManager.RemoveSportsmen(sportsmanType, count);
			Analytics.SpendMoneyEvent("Sportsmen", removed, info);
            presenter.UpdateHUD();
			return removed;
		}

		public void KillCharacterRequest(int id, MoneyInfo info) {
			Analytics.SpendMoneyEvent("Sportsmen", 1, info);
			PersonManager.KillCharacterRequest(id);
			presenter.UpdateHUD();
		}

		public PersonSportsman GetMember(int id) {
			return PersonManager.GetPerson(id) as PersonSportsman;
		}

		public int GetSportsmanCount(SportsmanType? sportsmanType, string roomName = null, params PersonState[] states) {
			return PersonManager.GetSportsmanCount(sportsmanType, roomName, states);
		}

        //returns List of sportsmen grouped by types
        public List<SportsmenSelection> GetSportsmenTypes(bool includeTraining = true) {
            return members.Where(m => 
                m.state != PersonState.Sentenced && m.state != PersonState.Leaving
                    && m.state != PersonState.InQueue
                    && (includeTraining || !m.isTraining))
                .Select(m => new {isTraining = m.isTraining, type = m.currentOrNextSportsmanType}).GroupBy(m => m.isTraining)
                .SelectMany(grouping => grouping.GroupBy(m => m.type)
                    .Select(p => new SportsmenSelection() {
                        isTraining = grouping.Key,
                        sportsmanType = p.Key,
                        count = p.Count()
                    })
                ).ToList();
        }

		public PersonSportsman GetSportsman(SportsmanType? sportsmanType, RoomType roomName = RoomType.Unused, params PersonState[] states) {
			return PersonManager.GetSportsman(sportsmanType, roomName, states);
		}

		//--------------------

		public int GetSportsmenCapacity() {
			// An out-of-range level is clamped to the last row and written back to the person
			// manager.
			if(level >= this.tableCapacity.Length) {
				level = this.tableCapacity.Length - 1;
			}
			return tableCapacity[level].capacity;
		}

		public bool CanExpand() {
			// A capacity upgrade needs the sport club to have been expanded at least once and a
			// further table row to exist.
			bool isSportClubExpanded = RoomManager.Get<SportClubRoom>().ExpandLevel > 0;
			return isSportClubExpanded && (level + 1 < tableCapacity.Length);
		}

		void OnCharacterCannotTransferEvent(Person person, string newRoom, Type newPersonType) {
			// Only transfers of a visitor becoming a sportsman in this club trigger the full-room
			// warning.
			if(person is PersonVisitor && newRoom == roomName && newPersonType == typeof(PersonSportsman)) {
				presenter.WarnSportRoomFull();
			}
		}

		//-------------------

		void OnExerciseFinish() {
			// The training event can fire while no presenter is attached.
			if (presenter == null) {
				return;
			}
			presenter.UpdateView();
		}

		//Для расширения вместимости

		Cost GetExpandCost() {
			// Resource amounts come from the four resource columns of the next row, each mapped to
			// a fixed storable type.
			SportsmenStorageCapacity nextSportExpand = tableCapacity[level + 1];
			Cost cost = new Cost { type = Cost.CostType.ResourcesOnly };
			cost.AddResource(Storable.OfType<Logic.Storables.Saw>(), nextSportExpand.resource_1);
			cost.AddResource(Storable.OfType<Logic.Storables.ProductionHelmet>(), nextSportExpand.resource_2);
			cost.AddResource(Storable.OfType<Logic.Storables.Ink>(), nextSportExpand.resource_3);
			cost.AddResource(Storable.OfType<Logic.Storables.Hammer>(), nextSportExpand.resource_4);
			return cost;
		}

		int GetNextCapacity() {
			if(level + 1 < tableCapacity.Length) {
				return tableCapacity[level + 1].capacity;
			}
			return -1;
		}

		public void ShowExpandMembersLimit() {
			presenter.ShowExpandMembersLimit();
		}

		public void BuyNextExpand() {
			if(CanExpand()) {
				// The level rises only if the spend succeeds. The analytics key names the level
				// being bought.
				if (PlayerProfile.SpendMoney(expandCost.ToItemPrice(), new MoneyInfo("Expand Bench", "expand_" + (level + 1).ToString()), true)) {
					level = level + 1;
					Analytics.GameEvent("SportBench Expand", new GameEventParam("Level", PlayerProfile.level),
						new GameEventParam("Expand level", level));
				}
			} else {
				Debug.LogError("LogicSportsmen::BuyNextExpand : can't expand");
			}

			// The expand window closes and the HUD refreshes whether or not the purchase went
			// through.
			presenter.HideExpandWindow();
			presenter.UpdateHUD();
		}

		//Чтоб показать сколько там сейчас сидит
		int ActualSportsmenCount() {
			// Unlike GetSportsmenTypes, this count still includes InQueue members.
			return members.Count(item => item.state != PersonState.Sentenced && item.state != PersonState.Leaving);
		}

		//------------------

		public int SelectNextSportsman(SportsmanType type, int index, bool isTraining) {
			int currentCounter = 0;
			PersonSportsman firstMember = null;
			foreach (PersonSportsman member in members) {
				SportsmanType memberType = member.currentOrNextSportsmanType;
                if (memberType == type && member.isTraining == isTraining) {
					if (currentCounter == 0) {
						firstMember = member;
					}
					if (currentCounter >= index) {
						PersonManager.SelectCharacterRequest(member.id);
						return currentCounter + 1;
					}
					++currentCounter;
				}
			}
			if(firstMember != null) {
				PersonManager.SelectCharacterRequest(firstMember.id);
				return 1;
			} else {
				return 0;
			}
		}

		public bool IsSportsmensId(int id) {
			return members.Any(s => (s.id == id));
		}

		//--------------------

		public static Cost GetSportsmanCost(SportsmanType type) {
			Cost result = new Cost() { type = Cost.CostType.BucksOnly };

			if (DataTables.instance.sportsmen.ContainsKey(type)) {
                int coinsCost = DataTables.instance.sportsmen[type].coins;
				result.value = CurrencyExchange.CoinsToFitBucks(coinsCost);
			} else {
				Debug.LogError("IMPOSSIBRU: wrong sportsman type");
			}

			return result;
		}

        /// <summary>
        /// Sums the table's bucks price for each unit with no coin conversion. Unknown types are
        /// logged and skipped, and an empty array leaves the initial value.
        /// </summary>
        public static Cost GetSportsmanCost(SportsmanCostUnit[] members) {
			Cost result = new Cost() { type = Cost.CostType.BucksOnly };
            foreach (var m in members) {
				if (DataTables.instance.sportsmen.ContainsKey(m.sportsmanType)) {
					int bucksCost = DataTables.instance.sportsmen[m.sportsmanType].bucks;
					result.value += bucksCost;
				} else {
					Debug.LogError("IMPOSSIBRU: wrong sportsman type");
				}
			}
            return result;
        }
	}
}
