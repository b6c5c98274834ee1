/*
 * Runs the sport-club lane quests for the player. Start builds a LaneQuestManager, relays its
 * update signal and forwards size changes of the sport club room. The manager's state is saved and
 * restored through IPersistent, and the time since the save is pushed into its timer after
 * loading. Claim checks each quest's athlete shortfall against the shortages the caller agrees to
 * pay for, and checks storage room for resource rewards. ClaimReward then charges for the covered
 * athletes, removes athletes, hands out each reward and marks the quest claimed. A separate
 * sequence reward is rolled on request and cleared by a coroutine after the presenter plays its
 * effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraLio.Utils;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;

using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Quests.Events;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Manager;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Events;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Facades;
using strange.extensions.injector.api;
using UnityEngine;


namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade
{
    public class SportLaneQuestLogic : LogicComponent<SportLaneQuestPresenter, SportLaneQuestLogic>,  IPersistent<LaneQuestSaveModel>
    {
        /// <summary>
        /// Holds the running DestroyRewardJob coroutine. While it is non-null,
        /// DestroyRewardInSeconds starts no second job.
        /// </summary>
        private IEnumerator destroyRewardJob;
        /// <summary>
        /// Built on the first read of CooldownSkipSettings and reused afterwards.
        /// </summary>
        private ISkipSettings cachedCooldownSkipSettings;

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IRewarder Rewarder { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        [Inject]
        public LogicTutorial LogicTutorial { get; set; }

        [Inject]
        public LogicSportsmen LogicSportsmen { get; set; }

        [Inject]
        public SportsmanTrainingLogic SportsmanTrainingLogic { get; set; }

        [Inject]
        public LogicSportAgency LogicSportAgency { get; set; }

        [Inject]
	    public IRoomManager RoomManager { get; set; }

        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }

        /// <summary>
        /// Created and injected in Start, so any member that reads it fails before Start has run.
        /// </summary>
        private LaneQuestManager QuestManager { get; set; }

        public event Action onQuestsUpdated;
        public event Action<Room> onRoomSizeUpdated;

        /// <summary>
        /// Subscriptions go straight to SportsmanTrainingLogic; this class stores no handlers for
        /// this event.
        /// </summary>
        public event Action OnExerciseFinish
        {
            add { SportsmanTrainingLogic.OnExerciseFinish += value; }
            remove { SportsmanTrainingLogic.OnExerciseFinish -= value; }
        }

        public Priority LoadPriority
        {
            get { return Priority.Simple; }
        }

        public bool IsClubInEditMode { get { return EquipmentManager.isInEditMode; } }

        public bool IsTutorialQuest { get { return QuestManager.IsCurentQuestTutorial; } }

        public LaneQuestLogic CurrentLaneQuest { get { return QuestManager.CurrentLaneQuest; } }

        /// <summary>
        /// True once the sport club room's expand level is above zero.
        /// </summary>
        public bool CanUseMyFeature { get { return RoomManager.Get<SportClubRoom>().ExpandLevel > 0; } }

        public string PropertyName
        {
            get { return PropertyType.Name; }
        }

        public Type PropertyType
        {
            get { return typeof(LaneQuestManager.LaneQuestPersistentData); }
        }

        public bool IsLaneQuestTutorialRunning { get { return LogicTutorial.IsTutorialRunning<SportClubTutorialSequence>(); } }

        public ISkippable CurrentStateSkippable
        {
            get { return QuestManager.CurrentSkippable; }
        }

        public float Progress { get { return GetProgress(); } }

        public ISkipSettings CooldownSkipSettings
        {
            // The first read wraps the balance data's cooldown skip settings; later reads return
            // the same object.
            get { return cachedCooldownSkipSettings ?? (cachedCooldownSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.Quests.LaneQuests.cooldownQuestSkipSettings)); }
        }

        /// <summary>
        /// Read anew on each access from the manager's current lane quest, so it follows whichever
        /// lane quest is current.
        /// </summary>
        private List<SingleSportLaneQuest> Quests { get { return CurrentLaneQuest.GetQuestList(); } }
        
        public Reward SequenceReward { get; private set; }

        #region MonoBehaviour


        protected override void Start()
        {
            base.Start();
            StaticEvent<RoomSizeUpdatedEvent.Delegate, Room>.Event += OnRoomSizeUpdated;
            QuestManager = new LaneQuestManager();
            Binder.injector.Inject(QuestManager);
            // Relays the manager's update to this class's own event, and stays silent when nobody
            // listens.
            QuestManager.onQuestsUpdated.AddListener(() =>
            {
                if (onQuestsUpdated != null)
                    onQuestsUpdated();
            });
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            // Removes the room-size handler added in Start, then has each quest of the current
            // lane quest drop its own subscriptions.
            StaticEvent<RoomSizeUpdatedEvent.Delegate, Room>.Event -= OnRoomSizeUpdated;
            foreach (var quest in Quests)
            {
                quest.Unsubscribe();
            }
        }


        public void DestroyRewardInSeconds(float seconds)
        {
            // Does nothing if a clearing job is already pending or there is no sequence reward to
            // clear.
            if (destroyRewardJob == null && SequenceReward != null)
            {
                destroyRewardJob = DestroyRewardJob(seconds);
                Coroutiner.StartCoroutine(destroyRewardJob);
            }
        }

        public void ResetSequenceReward()
        {
            SequenceReward = null;

        }

        public void GenerateSequenceReward()
        {
            SequenceReward = GetRandomSequenceReward();
        }

        public int GetSportsmenShortage(SingleSportLaneQuest quest)
        {
            // Adds goal minus done over all objectives. For example, objectives at 3 of 5 and 2 of
            // 2 give 2.
            return quest.Objectives.Sum(o => o.IterationsGoal - o.IterationsDone);
        }

        public int GetIterationsDone(SportObjectiveLogic<SportObjectiveData> questObjective)
        {
            // Counts athletes of the objective's type that are idle, entering or finished with an
            // exercise, with null as the second argument.
            return LogicSportsmen.GetSportsmanCount(questObjective.sportsmanType, null,
                new[] { PersonState.Idle, PersonState.Entering, PersonState.ExerciseComplete });
        }

        public void Claim(int questIndex, SportsmanCostUnit[] ignoredShortage)
        {
            var quest = CurrentLaneQuest.GetQuest(questIndex);
            // An index with no quest throws instead of returning.
            if (quest == null)
                throw new NullReferenceException();
            // A claimed quest is not paid again.
            if (quest.Claimed)
                return;

            // While any tutorial runs, the shortage and storage checks are skipped and the quest
            // goes straight to payout.
            var onTutorial = LogicTutorial.IsAnyTutorialRunning;
            if (onTutorial == false)
            {
                foreach (var objective in quest.Objectives)
                {
                    var shortage = objective.IterationsGoal - objective.IterationsDone;
                    if (shortage > 0)
                    {
                        // A shortfall passes only when ignoredShortage lists the same athlete type
                        // with a count at least as large. For example, a shortage of 3 passes with
                        // a listed 3 or 4 and throws with 2. With no list at all, any shortfall
                        // throws.
                        if (ignoredShortage != null)
                        {
                            if (!ignoredShortage.Any(x => x.sportsmanType == objective.sportsmanType))
                                throw new NeedMoreSportsmensException();

                            if (shortage <= ignoredShortage.First(x => x.sportsmanType == objective.sportsmanType).count)
                                continue;
                        }

                        throw new NeedMoreSportsmensException();
                    }
                }

                // Groups resource rewards by item id; ToDictionary throws if two resource rewards
                // share an item id.
                var rewardResources = quest.rewards
                    .Where(r => r.rewardType == SportQuestRewardType.Resource)
                    .ToDictionary(r => r.itemId, r => r.count);
                // Storage must take every resource in full, or the claim stops before any money is
                // spent.
                if (rewardResources.Count > 0 && !Storage.CanAcceptResourcesCompletely(rewardResources))
                    throw new NeedMoreStorageException();
            }

            // Payout still depends on the money spend inside ClaimReward. A failed spend leaves
            // the quest unclaimed and throws nothing.
            ClaimReward(quest, ignoredShortage);
        }

        public bool FinishCooldownStateIfCan()
        {
            return QuestManager.FinishCooldownStateIfCan();
        }

        public void SetAutoFinishCooldownCondition(Func<bool> condition)
        {
            QuestManager.CanAutoFinishCooldown = condition;
        }

        public void StartTutorQuest()
        {
            QuestManager.StartTutorialQuest();
        }
        
        void IPersistent.InitDefaultData()
        {
            
        }
        
        bool IPersistent<LaneQuestSaveModel>.Deserialize(LaneQuestSaveModel obj)
        {
            // A missing save model counts as a successful load and leaves the manager's state as
            // it is.
            if (obj == null)
                return true;
            
            QuestManager.RestoreData(obj);
            return true;
        }

        LaneQuestSaveModel IPersistent<LaneQuestSaveModel>.Serialize()
        {
            return QuestManager.GetPersistentData();
        }

        void IPersistent.OnPreLoad()
        {
        }

        void IPersistent.OnLoaded(bool success)
        {
        }

        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            // Lets the manager advance its timer by the time that passed since the save.
            QuestManager.PushTimer(timePassedSinceSave);
        }

        void IPersistent.OnLoadSkipped()
        {
        }

        #endregion

        #region Misc


        private void ClaimReward(SingleSportLaneQuest quest, SportsmanCostUnit[] ignoredShortage = null)
        {
            // An empty array lets the cost and the lookups below run without null checks.
            if (ignoredShortage == null)
                ignoredShortage = new SportsmanCostUnit[0];

            // Charges for the covered athletes with spendBucksIfNecessary set to false. Everything
            // inside runs only if this spend succeeds.
            if (PlayerProfile.SpendMoney(
                    LogicSportsmen.GetSportsmanCost(ignoredShortage).ToItemPrice(),
                    new MoneyInfo("Sportsmen", "claim lane quest"),
                    spendBucksIfNecessary: false))
            {
                foreach (var objective in quest.Objectives)
                {
                    // For a covered type it removes goal minus the covered count. For example, a
                    // goal of 5 with 2 covered removes 3. Otherwise it removes the athletes counted
                    // as done, up to the goal.
                    var removeAmount = ignoredShortage.Any(x => x.sportsmanType == objective.sportsmanType)
                        ? objective.IterationsGoal - ignoredShortage.First(x => x.sportsmanType == objective.sportsmanType).count
                        : Math.Min(objective.IterationsGoal, objective.IterationsDone);

                    // A zero or negative amount removes nothing, as when the covered count is at
                    // or above the goal.
                    if (removeAmount > 0)
                        LogicSportsmen.RemoveSportsmen(objective.sportsmanType, removeAmount, new MoneyInfo("LaneQuest", objective.sportsmanType.ToString()));
                }

                // Tags the coin, platinum and resource rewards; fitbucks rewards carry their own
                // tag.
                var claimInfo = new MoneyInfo("LaneQuest", quest.questTypeId);
                // Total platinum handed out, reported only in the analytics event.
                var platCount = 0;
                foreach (var reward in quest.rewards)
                {
                    switch (reward.rewardType)
                    {
                        case SportQuestRewardType.Coin:
                            Rewarder.GiveReward(new CurrencyReward(reward.count.Of<Coins>(), claimInfo));
                            break;
                        case SportQuestRewardType.Platinum:
                            Rewarder.GiveReward(new CurrencyReward(reward.count.Of<Platinum>(), claimInfo));
                            platCount += reward.count;
                            break;
                        case SportQuestRewardType.Resource:
                            Rewarder.GiveReward(new ResourcesReward(reward.itemId, reward.count, claimInfo));
                            break;
                        case SportQuestRewardType.Experience:
                            Rewarder.GiveReward(new ExpReward(reward.count));
                            break;
                        case SportQuestRewardType.FitPoints:
                            // Fit points go straight to the player profile instead of through
                            // Rewarder.
                            PlayerProfile.AddFitPoints(reward.count);
                            break;
					    case SportQuestRewardType.Fitbucks:
						    Rewarder.GiveReward(new CurrencyReward(reward.count.Of<FitBucks>(), new MoneyInfo("LaneQuest", "Reward")));
						    break;
					    // An unknown reward type is logged and skipped, and the remaining rewards
					    // are still given.
					    default:
                            Debug.LogError("Error RewardType " + reward.rewardType);
                            break;
                    }
                }

                // The lane quest and the index are taken before the quest is completed and
                // claimed, so the claimed event carries the quest's position in its list.
                var laneQuest = CurrentLaneQuest;
                var questIndex = CurrentLaneQuest.GetQuestList().IndexOf(quest);
                quest.ForceComplete();
                quest.Claim();

                // Sends the claimed event first, then the analytics event, then the completion
                // event.
                StaticEvent<LaneQuestClaimedEvent.Delegate, LaneQuestLogic, int>.Send(laneQuest, questIndex);
                Analytics.GameEvent("SportLaneQuestComplete", 
                    new GameEventParam("Level", PlayerProfile.level),
                    new GameEventParam("Reward Platinum amount", platCount), 
                    new GameEventParam("Reward XP amount", quest.Reward.experience), 
                    new GameEventParam("Reward Coins amount", quest.Reward.coins),
                    new GameEventParam("Reward Resource", quest.RewardResource.ToString()));
                StaticEvent<CompleteLaneQuest.Delegate>.Send();
            }
        }

        private Reward GetRandomSequenceReward()
        {
            // The amount equals the number of quests. For example, with 4 quests the reward is
            // either 4 fitbucks or 4 platinum.
            var count = Quests.Count;
            if (count > 0)
            {
                const float choseBuckChance = 0.5f;
                // UnityEngine.Random.value lies between 0 and 1, so values of 0.5 and up pick
                // fitbucks, an even split. With no quests the method returns null.
                if (UnityEngine.Random.value >= choseBuckChance) 
                    return new CurrencyReward(count.Of<FitBucks>(), new MoneyInfo("LaneQuestReward", string.Empty));
                else
                    return new CurrencyReward(count.Of<Platinum>(), new MoneyInfo("LaneQuestReward", string.Empty));
            }

            return null;
        }

        private float GetProgress()
        {
            // Zero quests give 0 instead of dividing by zero.
            if (Quests.Count <= 0)
                return 0f;

            // Share of claimed quests. For example, 2 claimed out of 5 gives 0.4.
            return (float)Quests.Count(q => q.Claimed) / Quests.Count;
        }

        private IEnumerator DestroyRewardJob(float seconds)
        {
            // Waits one frame before the presenter starts the effect.
            yield return null;
            presenter.TakeRewardFX(seconds);
            yield return new WaitForSeconds(seconds);
            // Clearing the job lets a later DestroyRewardInSeconds schedule a new one.
            destroyRewardJob = null;
            SequenceReward = null;
            if (presenter != null)
                presenter.UpdateReward();
        }

        private void OnRoomSizeUpdated(Room room)
        {
            // Only size changes of the sport club room are forwarded.
            if (room.Type == RoomType.SportClub)
            {
                if (onRoomSizeUpdated != null)
                    onRoomSizeUpdated(room);
            }
        }

        #endregion

    }

    public class NeedMoreBucksException : Exception
    {
        public NeedMoreBucksException()
        {
        }
    }

    /// <summary>
    /// Thrown by Claim when storage cannot take all resource rewards.
    /// </summary>
    public class NeedMoreStorageException : Exception
    {
        public NeedMoreStorageException()
        {
        }
    }
    
    public class QuestNotCompletedException : Exception
    {
        public QuestNotCompletedException(){}
    }

    /// <summary>
    /// Thrown by Claim when an objective's shortfall is not covered.
    /// </summary>
    public class NeedMoreSportsmensException: Exception
    {
        public NeedMoreSportsmensException()
        {
        }
    }
}
