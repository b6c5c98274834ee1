/*
 * A gym visitor whose behaviour is driven by a visitor quest. The quest is found or created when
 * the visitor enters the room, or when it is loaded outside the queue. From then on the quest
 * limits which equipment may be used, and as objectives complete, state changes update the body
 * appearance. Claiming, kicking or quitting ends the quest. Quitting turns the visitor into a
 * sportsman when the quest says so, otherwise into a juice bar client if there is room, otherwise
 * it leaves. The Became methods build new data from the current data and inject a derived person,
 * which takes over this quest object through the protected constructor.
 */
using System.Collections.Generic;

using UnityEngine;


using strange.extensions.injector.api;

using GalraLio.MyGym.Core.EventSystem;

using GalraLio.MyGym.Core.Analytics;

using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests;

using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Person;

using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Persons.Tasks;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.JuiceBar.Facade;

using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Data.Quests.Visitor;

using GalraLio.MyGym.Data.Person.Info;

namespace GalraLio.MyGym.Logic.Persons
{
    public class PersonVisitor : Person, IPersonVisitorInfo, IPersonInfo
    {
        #region Constants

        private static readonly string visitorSpawnRoomZoneName = "visitor_spawn";
        private static readonly string visitorDespawnRoomZoneName = "visitor_despawn";
        private static readonly string visitorLobbyRoomZoneName = "visitor_lobby";
        private static readonly string visitorIdleZoneName = CharacterDestination.wholeRoom;

        #endregion

        #region Properties

        /// <summary>
        /// Injected after construction; the Became methods inject each new derived person through
        /// Binder so it receives these as well.
        /// </summary>
        [Inject] public IInjectionBinder Binder { get; set; }
        [Inject] public LogicSportsmen LogicSportsmen { get; set; }
        [Inject] public LogicJuiceBar LogicJuiceBar { get; set; }
        [Inject] public LogicQuests LogicQuests { get; set; }
        [Inject] public IAnalytics Analytics { get; set; }

        public bool HaveVisitorCard { get; set; } = true;
        /// <summary>
        /// When set, SetupVisitorQuest builds the quest from these objectives instead of reusing or
        /// creating one.
        /// </summary>
        public List<VisitorQuestObjectiveData> PredefinedQuestObjectives { get; set; }

        protected new PersonVisitorData data
        {
            get { return (PersonVisitorData) base.data; }
        }

        public override bool canBeTrainedByPlayer {get { return true; }}

        public override string spawnRoomZoneName { get { return visitorSpawnRoomZoneName; } }
        public override string despawnRoomZoneName { get { return visitorDespawnRoomZoneName; } }
        public override string lobbyRoomZoneName { get { return visitorLobbyRoomZoneName; } }
        public override string idleZoneName { get { return visitorIdleZoneName; } }

        public VisitorQuestData visitorQuestData { get { return data.visitorQuestData; }}

        public bool canAssignTrainer { get { return GetCanAssignTrainer(); } }
        /// <summary>
        /// Skipping needs an active quest that is neither completed nor claimed, and a state in
        /// which a workout is pending, running or just finished.
        /// </summary>
        public bool CanSkipAll { get { return (state == PersonState.Idle || state == PersonState.WorkoutPending || state == PersonState.Workout || state == PersonState.ExerciseComplete) && visitorQuest != null && !visitorQuest.Claimed && !visitorQuest.Completed; } }

        public VisitorQuestLogic visitorQuest { get; protected set; }

        /// <summary>
        /// Adds the remaining skip cost of each unfinished objective. Objectives that fit the
        /// equipment and tier of the running exercise are instead charged once, by time left. For
        /// example, with one such objective costing 4 by time, one completed and one with 10
        /// remaining, the total is 14.
        /// </summary>
        public int SkipAllCost {
            get {
                if (!CanSkipAll)
                {
                    return 0;
                }

                int cost = 0;
                TaskExercise taskExercise = FindTask<TaskExercise>(true);

                bool countedIntervention = false;
                foreach (VisitorQuestObjectiveLogic logic in visitorQuest.Objectives)
                {
                    //Currently training
                    if (taskExercise != null && logic.CanUseEquipment(taskExercise.Exercise.equipment, taskExercise.Exercise.tier))
                    {
                        if (!countedIntervention)
                        {
                            var skipCost = SkipStrategy.GetSkipCost(PersonManager.SkipAllSkipSettings, TimeLeft);
                            // If no skip cost is returned, nothing is added and the flag stays
                            // false, so a later matching objective tries again.
                            if (skipCost != null)
                            {
                                cost += skipCost.value;
                                countedIntervention = true;
                            }
                        }

                        continue;
                    }

                    if (logic.Completed)
                    {
                        continue;
                    }

                    cost += logic.GetRemainingSkipCost(PersonManager.SkipAllSkipSettings);
                }

                return cost;
            }
        }
        #endregion

        #region Constructors

        public PersonVisitor(PersonVisitorData personVisitorData) : base(personVisitorData)
        {
            visitorQuest = null;
        }

        /// <summary>
        /// Carries the quest object over so quest progress survives the conversion.
        /// </summary>
        protected PersonVisitor(PersonVisitorData personVisitorData, PersonVisitor convertFrom) : base(personVisitorData, convertFrom)
        {
            visitorQuest = convertFrom.visitorQuest;
        }
        #endregion

        #region Operations

        /// <summary>
        /// Exact type match, so data of a derived type yields null here and is built by that type's
        /// own factory.
        /// </summary>
        public static Person Instantiate(PersonData personData, bool strict)
        {
            if (personData.GetType() == typeof(PersonVisitorData))
            {
                var data = personData as PersonVisitorData;
                return new PersonVisitor(data);
            }

            return null;
        }

        /// <summary>
        /// The visitor switches to Leaving and announces it before conversion. The old data is
        /// returned alongside the new so the caller can replace one with the other. Sportsmen
        /// always start with the Strong body type.
        /// </summary>
        public PersonSportsman BecameSportsman(SportsmanType sportsmanType, out PersonVisitorData oldData, out PersonSportsmanData newData)
        {
            ChangeState(PersonState.Leaving);
            StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>.Send(this, false);

            oldData = data;
            newData = new PersonSportsmanData(data, sportsmanType);
            newData.appearance.bodyType = PersonAppearance.BodyType.Strong;

            var personSportsman = new PersonSportsman(newData, this);
            Binder.injector.Inject(personSportsman, false);

            return personSportsman;
        }

        public PersonJuicer BecameJuicer(out PersonVisitorData oldData, out PersonJuicerData newData)
        {
            ChangeState(PersonState.Leaving);
            StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>.Send(this, false);

            oldData = data;
            // The juice quest is keyed by this person's id.
            JuiceQuestData juiceQuestData = new JuiceQuestData(id);
            newData = new PersonJuicerData(data, juiceQuestData);

            var personJuicer = new PersonJuicer(newData, this);
            Binder.injector.Inject(personJuicer, false);

            return personJuicer;
        }

        /// <summary>
        /// Unlike the other conversions, this one neither changes state nor sends a leaving event,
        /// so the person stays in the room.
        /// </summary>
        public PersonTrainerClient BecameTrainerClient(out PersonVisitorData oldData, out PersonTrainerClientData newData)
        {
            oldData = data;
            newData = new PersonTrainerClientData(data);

            PersonTrainerClient personTrainerClient = new PersonTrainerClient(newData, this);
            Binder.injector.Inject(personTrainerClient, false);

            return personTrainerClient;
        }
        
        /// <summary>
        /// Expects an active quest, which is dereferenced in every branch. Each branch first clears
        /// whatever the current state is doing, then all objectives are completed and the state
        /// becomes ExerciseComplete, where OnStateChanged updates the appearance.
        /// </summary>
        public void SkipAll()
        {
            if (state == PersonState.Workout)
            {
                DoSkipExercise();
            }
            else if (state == PersonState.WorkoutPending || state == PersonState.Idle)
            {
                // With no exercise running, an ended event flagged Skipped and with no equipment
                // is sent for every objective.
                visitorQuest.Objectives.ForEach(logic => StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, ExerciseInitiator, ExerciseFlags>.Send(this, null, logic.Exercise, data.exerciseInitiator, ExerciseFlags.Skipped));

                ResetTasks();
            }
            else if (state == PersonState.ExerciseComplete)
            {
                // Passing through Idle means the final change to ExerciseComplete starts from a
                // different state.
                ResetTasks();
                ChangeState(PersonState.Idle);
            }

            visitorQuest.CompleteAllObjectives();

            ChangeState(PersonState.ExerciseComplete);
        }

        public override void OnPostCreate(EntranceMode entranceMode)
        {
            SetTask(new TaskIdle());

            base.OnPostCreate(entranceMode);
        }

        public override void OnLoaded()
        {
            // Queued visitors get their quest later, in EnterRoom.
            if (state != PersonState.InQueue)
            {
                SetupVisitorQuest();
            }

            SetTask(new TaskIdle());
        }

        /// <summary>
        /// Equipment is only usable while the quest exists and is not completed, and the quest also
        /// has to accept the estate type at this tier.
        /// </summary>
        public override bool CanUseEquipment(Equipment equipment, int tier)
        {
            return 
                equipment.meetsLevelRequirement &&
                visitorQuest != null && 
                !visitorQuest.Completed  && 
                visitorQuest.CanUseEquipment(equipment.estateType, tier);
        }
        
        public override bool CanUseEquipment(Equipment equipment)
        {
            return 
                equipment.meetsLevelRequirement &&
                visitorQuest != null && 
                !visitorQuest.Completed  && 
                visitorQuest.CanUseEquipment(equipment.estateType);
        }

        public override QuestStage? GetQuestStage()
        {
            return visitorQuest?.QuestStage;
        }

        public override bool ClaimQuestRequest(bool forceClaim = false)
        {
            if (visitorQuest != null && visitorQuest.Completed && !visitorQuest.Claimed)
            {
                // A quest that would turn the visitor into a sportsman is blocked while the
                // sportsmen logic refuses transfers, unless forceClaim is set; the event names the
                // sport club room.
                if (!forceClaim && visitorQuest.ShouldBecomeSportsman && !LogicSportsmen.acceptsTransfers)
                {
                    StaticEvent<CharacterCannotTransferEvent.Delegate, Person, string, System.Type>.Send(this, RoomManager.GetRoomNameOfType(RoomType.SportClub), typeof(PersonSportsman));
                    return false;
                }

                if (visitorQuest.Claim())
                {
                    SaveRequested.Dispatch(SaveType.OnThisFrame);
                    return true;
                }
            }

            return false;
        }

        public override void OnStateChanged(PersonState oldState, PersonState newState)
        {
            base.OnStateChanged(oldState, newState);

            // Any state other than Idle drops the selection of this person.
            if (newState != PersonState.Idle)
            {
                PersonManager.DeselectCharacterIfSelectedRequest(id);
            }

            // Body type only moves forward: Fat becomes Normal at half the objectives, and any
            // type becomes Strong once the quest is complete. The integer division rounds down, so
            // with 5 objectives 2 completed are enough.
            if (newState == PersonState.ExerciseComplete && data.appearance.bodyType != PersonAppearance.BodyType.Strong && visitorQuest != null)
            {
                if (visitorQuest.Completed)
                {
                    data.appearance.bodyType = PersonAppearance.BodyType.Strong;
                    StaticEvent<CharacterAppearanceChangedEvent.Delegate, Person>.Send(this);
                }
                else if (data.appearance.bodyType == PersonAppearance.BodyType.Fat && visitorQuest.ObjectivesCompleted >= visitorQuest.ObjectivesCount / 2)
                {
                    data.appearance.bodyType = PersonAppearance.BodyType.Normal;
                    StaticEvent<CharacterAppearanceChangedEvent.Delegate, Person>.Send(this);
                }
            }
            
            // Every state change requests a save this frame.
            SaveRequested.Dispatch(SaveType.OnThisFrame);
        }

        public override void EnterRoom(EntranceMode? entranceMode = null, MovementSettings movementSettings = null)
        {
            base.EnterRoom(entranceMode, movementSettings);

            SetupVisitorQuest();
        }
        
        public override bool SelectRequest()
        {
            return isSelectable;
        }

        public override void OnSelected()
        {
            base.OnSelected();

            if (visitorQuest != null)
            {
                visitorQuest.WasSeen();

                // Selecting a visitor that shows a finished exercise but still has objectives left
                // sends it back to Idle.
                if (data.state == PersonState.ExerciseComplete && !visitorQuest.Completed)
                {
                    ChangeState(PersonState.Idle);
                }
            }
        }

        public override bool KickRequest()
        {
            if (CanSetTask)
            {
                if (visitorQuest != null)
                {
                    // A completed but unclaimed quest is force-claimed instead of kicking, and the
                    // claim's result is returned without leaving.
                    if (visitorQuest.Completed && !visitorQuest.Claimed)
                    {
                        return ClaimQuestRequest(true);
                    }

                    // Otherwise the quest is dropped from both the logic and the saved data before
                    // the visitor leaves.
                    visitorQuest.OnVisitorKick();
                    visitorQuest = null;
                    data.visitorQuestData = null;
                }

                LeaveRoom(true);
                Analytics.GameEvent("Kick Visitor");

                return true;
            }

            return false;
        }

        public override void Quit()
        {
            // When tasks can be set, the quest must exist, since its flag is read next.
            if (!CanSetTask)
                return;

            // Read before the quest is removed and cleared.
            bool shouldBecomeSportsman = visitorQuest.ShouldBecomeSportsman;

            LogicQuests logicQuests = Binder.GetInstance<LogicQuests>();
            logicQuests.visitorQuests?.RemoveQuest(visitorQuest);
            visitorQuest = null;
            data.visitorQuestData = null;

            if (shouldBecomeSportsman)
            {
                PersonSportsman personSportsman = LogicSportsmen.BecameSportsman(this, SportsmanType.Sportsman_0);
                if (personSportsman != null)
                {
                    return;
                }
            }
            else
            {
                string jaroom = RoomManager.GetRoomNameOfType(RoomType.JuiceBar);

                bool jAtCapacity = LogicJuiceBar.GetCurrentClientsCount() >= LogicJuiceBar.GetMaxClientsCount();
                bool jaInLineAtCapacity = RoomManager.GetNumberOfPersonsInQueue(jaroom) >= RoomManager.GetRoomCurrentQueueMaxPlaces(jaroom, false);
                // Conversion happens if there is a free client slot or a free queue place. For
                // example, at 3 of 3 clients with 1 of 2 queue places taken, the visitor joins the
                // queue; with a free slot it enters at once.
                if (!jAtCapacity || !jaInLineAtCapacity)
                {
                    PersonJuicer personJuicer = PersonManager.BecameJuicer(this, RoomType.JuiceBar, (jAtCapacity) ? EntranceMode.GoToQueue : EntranceMode.ImmediateEntrance);
                    if (personJuicer != null)
                    {
                        return;
                    }
                }
            }

            // Reached when no conversion applies or a conversion returns null.
            LeaveRoom(false);
        }

        /// <summary>
        /// Acts only when no quest exists yet but saved quest data does, and does nothing if the
        /// quest logic is missing. An existing quest for this visitor id is reused; predefined
        /// objectives replace that result; otherwise a new quest is created.
        /// </summary>
        protected virtual void SetupVisitorQuest()
        {
            if (visitorQuest == null && visitorQuestData != null)
            {
                if (LogicQuests?.visitorQuests != null)
                {
                    visitorQuest = LogicQuests.visitorQuests.GetVisitorQuest(visitorQuestData.visitorId);

                    if (PredefinedQuestObjectives != null)
                    {
                        visitorQuest = LogicQuests.visitorQuests.GeneratePredefinedQuest(visitorQuestData, PredefinedQuestObjectives);
                        return;
                    }

                    if (visitorQuest == null)
                    {
                        visitorQuest = LogicQuests.visitorQuests.NewVisitorQuest(visitorQuestData);
                    }
                }
            }
        }

        private bool GetCanAssignTrainer()
        {
            if (this is PersonTrainerClient) return false;
            // Trainer clients never get another trainer, and neither do visitors with no quest or
            // a finished one.
            if (visitorQuest == null || visitorQuest.Completed) return false;
            
            return CanSetTask;
        }
        #endregion
    }
}
