/*
 * Runs a 28-day daily bonus cycle. Each slot's reward comes from the data-table rows for the
 * highest table level that is not above the player's level. On load, OnPreLoad resets the save
 * model and Deserialize replaces it; OnLoaded or OnLoadSkipped regenerate it when no save applies;
 * OnPostLoad rebuilds missing items and moves the current day to the first unclaimed slot. Unlock
 * claims the current day and sets acceptance. OnCloseByUserClick then advances the day, and each
 * new-day event clears acceptance so the next bonus becomes available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.DailyBonus;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Presentation.Quests;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Logic.Quests.DailyBonus
{
    /// <summary>
    /// Wraps one slot of the cycle: the reward drawn from the day's random box and whether it has
    /// been claimed.
    /// </summary>
    public class DailyBonusItemLogicNew
    {
        public DailyBonusItemDataNew data;

        public DailyBonusItemLogicNew()
        {
            data = new DailyBonusItemDataNew();
        }

        /// <summary>
        /// Overwrites any earlier reward and resets the claimed flag, so regenerating a slot makes
        /// it claimable again.
        /// </summary>
        public void Generate(DailyBonusDay day)
        {
            var randomBox = day.randomBox;
            var randomReward = randomBox.randomReward;
            data.reward = randomReward.reward;
            data.claimed = false;
        }

        public void Claim()
        {
            data.claimed = true;
        }
    }

    public class DailyBonusLogic : BaseLogicNested, IPersistent<Logic.Core.Saves.Data.Components.DailyBonusSaveModel>, IPersistent
    {
        /// <summary>
        /// These properties read through persistentData, so they always reflect the save model that
        /// is current after loading or Generate.
        /// </summary>
        public DailyBonusItemLogicNew[] items
        {
            get { return persistentData.items; }
        }
        public int currentDay
        {
            get { return persistentData.data.dayNumber; }
        }
        public bool accepedByUser
        {
            get { return persistentData.data.acceptedByUser; }
        }


        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public SaveRequested SaveRequested { get; set; }

        [Inject]
        public IAnalytics Analytics { get; set; }

        [Inject]
        public NewDayStarted NewDayStarted { get; set; }

        [Inject]
        public NextDayDetector NextDayDetector { get; set; }

        public PresentationDailyBonus presenter;

        /// <summary>
        /// GetDay indexes the rows of one level by slot position from 0 to 27, so each level in the
        /// table needs at least itemsSize rows. SetNextDay wraps the day number at daysCount.
        /// </summary>
        static readonly int itemsSize = 28;
        static readonly int daysCount = 28;

        /// <summary>
        /// isFirstTime is set when post-load had to regenerate the cycle, and it makes the next
        /// new-day event skip clearing acceptance. wasAvailable records whether the player's level
        /// already unlocked the bonus.
        /// </summary>
        bool isFirstTime;
        bool wasAvailable;

        public const int cSuperBonusPeriod = 7;

        Logic.Core.Saves.Data.Components.DailyBonusSaveModel persistentData;
        int[] levelsList;

        /// <summary>
        /// The level-up subscription made here is removed in Destroy.
        /// </summary>
        public DailyBonusLogic()
        {
            StaticEvent<LevelUpEvent.Delegate, int>.Event += OnLevelUp;

        }

        [Inject] public Storables.IStorage Storage { get; set; }

        public Priority LoadPriority => Priority.High;

        /// <summary>
        /// New-day events reach this logic only after Start has been called.
        /// </summary>
        public void Start()
        {
            NewDayStarted.AddListener(OnNewDay);
        }

        public void Destroy()
        {
            NewDayStarted.RemoveListener(OnNewDay);
            StaticEvent<LevelUpEvent.Delegate, int>.Event -= OnLevelUp;

        }

        /// <summary>
        /// Refills every slot with a fresh item built from the ordered day rows. While the player
        /// is below the lowest table level it returns early and the slots stay as they are.
        /// </summary>
        private void UpdateData()
        {
            if (!IsAvailableByLevel())
            {
                return;
            }
            for (int i = 0; i < items.Length; i++)
            {
                DailyBonusDay day = GetDay(i);
                items[i] = new DailyBonusItemLogicNew();
                items[i].Generate(day);
            }
        }

        /// <summary>
        /// A new DailyBonusDataNew resets the day number and acceptance before the 28 slots are
        /// allocated and filled.
        /// </summary>
        private void Generate()
        {
            persistentData.data = new DailyBonusDataNew();
            persistentData.items = new DailyBonusItemLogicNew[itemsSize];
            UpdateData();
        }

        private DailyBonusDay GetDay(int index_)
        {
            // A level of -1 means no table level is at or below the player's level.
            var level = GetNearestLevel();
            if (level == -1)
            {
                return null;
            }

            // The query runs again on every call, and index_ selects by sorted position, not by
            // the dayIdx value.
            var query = from day in DataTables.instance.dailyBonusDays
                        where day.level == level
                        orderby day.dayIdx
                        select day;

            var days = query.ToArray();
            return days[index_];
        }

        /// <summary>
        /// The distinct table levels are collected and sorted once per instance. The method returns
        /// the largest level not above the player's level. For example, with levels 1, 5 and 10, a
        /// player at level 7 gets 5 and a player at level 0 gets -1.
        /// </summary>
        private int GetNearestLevel()
        {
            if (levelsList == null)
            {
                Dictionary<int, int> dict = new Dictionary<int, int>();
                foreach (var day in DataTables.instance.dailyBonusDays)
                {
                    if (!dict.ContainsKey(day.level))
                    {
                        dict.Add(day.level, 0);
                    }
                }

                levelsList = dict.Keys.ToArray<int>();
                Array.Sort(levelsList);
            }

            var lastLevel = -1;
            foreach (var level in levelsList)
            {
                if (level > PlayerProfile.level)
                {
                    return lastLevel;
                }
                lastLevel = level;
            }
            return lastLevel;
        }

        /// <summary>
        /// Returns true to stop the unlock when the index is out of range or the storage cannot
        /// take all of the reward's resources. The full-storage case also sends StorageIsFull.
        /// </summary>
        private bool InterruptBecauseOfFullStorage(int idx)
        {
            if (idx < 0 || idx >= items.Length)
            {
                UnityEngine.Debug.LogError("DailyBonusLogic::Unlock : wrong idx");
                return true;
            }
            var item = items[idx];
            var hasSpace = Storage.CanAcceptResourcesCompletely(item.data.reward.resources);
            if (!hasSpace)
            {
                StaticEvent<StorageIsFull.Delegate, bool>.Send(true);
            }
            else
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// The storage check runs before the current-day check, so a full storage raises its signal
        /// even for a slot that is not today's. Only today's unclaimed slot is granted.
        /// </summary>
        public void Unlock(int idx)
        {
            if (InterruptBecauseOfFullStorage(idx))
            {
                return;
            }
            if (idx != currentDay)
            {
                return;
            }

            var item = items[idx];
            if (item.data.claimed)
            {
                return;
            }
            PlayerProfile.AddPriceAsReward(item.data.reward.ToItemPrice(), new MoneyInfo("DailyBonus", "Reward"), true);
            // For resource-only rewards the reported value is the resource type; otherwise it is
            // the cost type.
            Analytics.GameEvent("DailyBonusComplete",
                new GameEventParam("Level", PlayerProfile.level),
                new GameEventParam("Reward", item.data.reward.type == Data.Cost.CostType.ResourcesOnly ? item.data.reward.resourceType.ToString() : item.data.reward.type.ToString())
                );

            item.Claim();
            StaticEvent<DailyBonusClaimed.Delegate>.Send();
            // Acceptance makes IsAvailable false and lets OnCloseByUserClick advance the day.
            persistentData.data.acceptedByUser = true;
        }

        /// <summary>
        /// Clears acceptance so the bonus becomes available again, then saves at once. The first
        /// event after a regeneration during post-load is swallowed.
        /// </summary>
        private void OnNewDay(int days)
        {
            if (isFirstTime)
            {
                isFirstTime = false;
                return;
            }
            persistentData.data.acceptedByUser = false;
            presenter.UpdateHUD();
            SaveRequested.Dispatch(Core.Saves.SaveType.OnThisFrame);
        }

        /// <summary>
        /// For example, day 27 plus 1 gives 28, which is not below daysCount, so the day becomes 0
        /// and the slots are regenerated for the player's current level.
        /// </summary>
        private void SetNextDay(int days = 1)
        {
            var dayNumber = persistentData.data.dayNumber;
            dayNumber += days;
            if (dayNumber >= daysCount)
            {
                dayNumber = 0;
                UpdateData();
            }
            persistentData.data.dayNumber = dayNumber;

            SaveRequested.Dispatch(Core.Saves.SaveType.OnThisFrame);
        }

        private void OnLevelUp(int level)
        {
            // Generates the cycle only on the level-up that first makes the bonus available.
            // wasAvailable is set at post-load, at a skipped load and here, so later level-ups in
            // the same session keep the cycle.
            if (!wasAvailable && IsAvailableByLevel())
            {
                wasAvailable = true;
                Generate();
            }
        }

        /// <summary>
        /// Nothing happens until the bonus has been claimed. A save is requested here and again
        /// inside SetNextDay after the day changes.
        /// </summary>
        public void OnCloseByUserClick()
        {
            if (!persistentData.data.acceptedByUser)
            {
                return;
            }

            SaveRequested.Dispatch(Core.Saves.SaveType.OnThisFrame);
            StaticEvent<GetDailyBonus.Delegate>.Send();
            SetNextDay();
        }


        public bool IsAvailableByLevel()
        {
            return GetNearestLevel() != -1;
        }

        public bool IsAvailable()
        {
            if (!IsAvailableByLevel())
            {
                return false;
            }
            if (persistentData.data.acceptedByUser)
            {
                return false;
            }
            return true;
        }

        #region Persistency

        void IPersistent.InitDefaultData()
        {
            persistentData = new Logic.Core.Saves.Data.Components.DailyBonusSaveModel();
        }

        bool IPersistent<Logic.Core.Saves.Data.Components.DailyBonusSaveModel>.Deserialize(Logic.Core.Saves.Data.Components.DailyBonusSaveModel obj)
        {
            persistentData = obj;
            return true;
        }

        Logic.Core.Saves.Data.Components.DailyBonusSaveModel IPersistent<Logic.Core.Saves.Data.Components.DailyBonusSaveModel>.Serialize()
        {
            return persistentData;
        }

        /// <summary>
        /// The loaded day data and items are replaced with empty ones. A successful Deserialize
        /// then swaps in the saved model.
        /// </summary>
        void IPersistent.OnPreLoad()
        {
            if (persistentData == null)
            {
                persistentData = new Logic.Core.Saves.Data.Components.DailyBonusSaveModel();
            }

            persistentData.data = new DailyBonusDataNew();
            persistentData.items = new DailyBonusItemLogicNew[itemsSize];
        }

        /// <summary>
        /// Only a failed load regenerates the cycle.
        /// </summary>
        void IPersistent.OnLoaded(bool success)
        {
            if (success)
            {
                return;
            }
            Generate();
        }

        /// <summary>
        /// If the items array is missing or any slot lacks data, the whole cycle is regenerated and
        /// isFirstTime is set. Otherwise the day becomes the first unclaimed slot; for example,
        /// with slots 0 to 2 claimed it becomes 3. When every slot is claimed, a new cycle starts
        /// at day 0.
        /// </summary>
        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            NextDayDetector.OnPostLoad(timePassedSinceSave);
            wasAvailable = IsAvailableByLevel();
            if (!IsAvailableByLevel())
            {
                return;
            }
            if (persistentData.items != null)
            {
                for (int i = 0; i < persistentData.items.Length; i++)
                {
                    if (persistentData.items[i]?.data == null)
                    {
                        isFirstTime = true;
                        Generate();
                        return;
                    }
                }
            }
            else
            {
                isFirstTime = true;
                Generate();
            }
            var firstUnclaimed = -1;
            for (int i = 0; i < persistentData.items.Length; i++)
            {
                if(!persistentData.items[i].data.claimed)
                {
                    firstUnclaimed = i;
                    break;
                }
            }
            if (firstUnclaimed < 0)
            {
                Generate();
            }
            else
            {
                persistentData.data.dayNumber = firstUnclaimed;
            }
        }

        /// <summary>
        /// With no save to load, a fresh cycle is generated and availability is recorded for
        /// OnLevelUp.
        /// </summary>
        void IPersistent.OnLoadSkipped()
        {
            Generate();
            wasAvailable = IsAvailableByLevel();
        }
        #endregion


    }
}
