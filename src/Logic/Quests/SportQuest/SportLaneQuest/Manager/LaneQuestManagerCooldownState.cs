/*
 * Runs the lane-quest cooldown phase. Entered from another state, it builds a fresh save model
 * with a timer and a randomized quest set, then grants any pending sequence reward. Restored from
 * a save already in WaitForNewQuests, it reuses that model. Either way LoadQuestFromPersistent
 * wraps the model in a LaneQuestLogic whose timer all skip members read. The StateTimer coroutine
 * polls the saved timer each frame and raises onStateCompleted when it runs out. Skips go through
 * the injected strategy, complete or fast-forward that shared timer and request an immediate save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Manager
{
    public class LaneQuestManagerCooldownState : LaneQuestManagerState, ISkippable, ITimedProcess
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        
        [Inject]
        public ISkipStrategy SkipStrategy { get; set; }
        
        [Inject]
        public SaveRequested SaveRequested { get; set; }
        
        [Inject]
        public IRewarder Rewarder { get; set; }
        
        /// <summary>
        /// Cooldown length in seconds is one hour per generated quest, e.g. 3 quests give 3 * 60 *
        /// 60 = 10800.
        /// </summary>
        private static readonly Func<int, float> CooldownTimeGetter = questsCount => questsCount * 60 * 60;
        /// <summary>
        /// Used instead of the hourly length when the carried-over model has firstEnter set.
        /// </summary>
        private static readonly float afterTutorialCooldownTime = 60f;
        
        private ISkipSettings customSkipSettings;
        
        public override string DebugStateName => "Cooldown";
        public override ISkippable Skippable => this;
        public string SkipContextTag => "LaneQuest";
        /// <summary>
        /// With no running timer skipping is always disabled, whatever the settings say.
        /// </summary>
        public SkipMode SkipMode => Timer == null ? SkipMode.Disabled : SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);
        public ISkipSettings SkipSettings { get => customSkipSettings ?? SportLaneQuestLogic.CooldownSkipSettings; set => customSkipSettings = value; }
        /// <summary>
        /// Recomputed from the current clock on every read, so it moves only as the timer itself
        /// advances.
        /// </summary>
        public DateTime EndTime => Timer == null ? DateTime.MinValue : DateTime.UtcNow + TimeSpan.FromSeconds(Timer.SecondsToFinish);
        public float TotalTime => Timer?.SecondsTotal ?? 0;
        public float TimeLeft => Timer?.SecondsToFinish ?? 0;
        
        public Cost SkipCost => Timer == null ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);
        /// <summary>
        /// Null once the loaded timer had already reached zero, because LoadQuestFromPersistent
        /// stores null in that case; the skip members then report disabled, zero or null.
        /// </summary>
        private TimerFloat Timer => LaneQuestLogic?.CurrentStateTimer;

        public override void Start(LaneQuestSaveModel oldData)
        {
            // A restored cooldown keeps its saved quests and timer and skips generation,
            // base.Start and the sequence reward.
            if (oldData.questState == LaneQuestState.WaitForNewQuests)
            {
                persistentData = oldData;
                LoadQuestFromPersistent();
                StartCoroutine(StateTimer());
                return;
            }
            
            // Generation must come first, since LoadQuestFromPersistent reads the persistentData
            // it writes.
            GenerateCooldownPersistentData(oldData);
            LoadQuestFromPersistent();
            StartCoroutine(StateTimer());
            base.Start(oldData);

            var sequenceReward = SportLaneQuestLogic.SequenceReward;
            if (sequenceReward != null)
            {
                Rewarder.GiveReward(sequenceReward);
            }
        }

        public async Task<SkipResult> TrySkipAsync(ISkipSettings customSettings = null)
        {
            if (Timer == null)
                return SkipResult.Failed;

            ISkipSettings skipSettings = customSettings ?? SkipSettings;
            // Captured before the await so the fast-forward uses the same remaining time the
            // strategy was asked to judge.
            float timeLeft = TimeLeft;
            
            SkipResult result = await SkipStrategy.TrySkipAsync(skipSettings, timeLeft, SkipContextTag);
            
            switch (result)
            {
                case SkipResult.Skipped:
                    Timer.Complete();
                    break;
                    
                case SkipResult.TimeReduced:
                    // Example: SkipRatio 0.5 with 600 seconds left moves the timer forward 300
                    // seconds.
                    Timer.FastForward(skipSettings.SkipRatio * timeLeft);
                    break;
                
                // Any other result returns Failed without saving, so the timer is unchanged.
                default:
                    Debug.LogWarning($"{SkipContextTag} skipping not allowed!");
                    return SkipResult.Failed;
            }

            // Saved at once so a completed or shortened timer survives a restart.
            SaveRequested.Dispatch(SaveType.OnThisFrame);

            return result;
        }

        private void GenerateCooldownPersistentData(LaneQuestSaveModel oldData)
        {
            Debug.Log($"Generate data for lane quest with state 'WaitForNewQuests'");
            // Only the first-enter and progress-failure flags carry over; quests, objectives and
            // timer are rebuilt.
            persistentData = new LaneQuestSaveModel()
            {
                firstEnter = oldData.firstEnter,
                isLastProgressAccumulationFailed = oldData.isLastProgressAccumulationFailed
            };

            int questsCount = CalculateQuestCountByLevel(PlayerProfile.level);
            float cooldownTime = persistentData.firstEnter ? afterTutorialCooldownTime : CooldownTimeGetter(questsCount);
            persistentData.questStateTimer = new TimerFloat(cooldownTime);

            // Sportsman types trainable at the player's level, made distinct, shuffled and cut to
            // at most four; this pool is shared by all generated quests.
            var trainableSportsmans = DataTables.instance.sportExercises.Where(e => e.leverRequired <= PlayerProfile.level).Select(e => e.trainTo);
            
            List<SportsmanType> availableSportmans = trainableSportsmans.Distinct().ToList();
            availableSportmans.Shuffle();
            availableSportmans = availableSportmans.Take(4).ToList();
            
            var questDatas = new List<SportLaneQuestData>();
            var objectiveDatas = new List<SportObjectiveData[]>();
            for (int i = 0; i < questsCount; i++)
            {
                // Each quest draws from its own copy, and drawn types are removed, so one quest
                // never repeats a type while different quests may share types.
                List<SportsmanType> availableSportmansCopy = new List<SportsmanType>(availableSportmans);
                // The integer Random.Range excludes its upper bound, so this is 1 to 4, capped by
                // the pool size; an empty pool yields zero objectives.
                int objectivesCount = Mathf.Min(UnityEngine.Random.Range(1, 5), availableSportmansCopy.Count);
                var objectives = Enumerable.Repeat(0, objectivesCount).Select(x =>
                {
                    SportsmanType type = availableSportmansCopy[UnityEngine.Random.Range(0, availableSportmansCopy.Count)];
                    int minIterationsCount = 1;
                    
                    var targetExercise = DataTables.instance.sportExercises.FirstOrDefault(e => e.trainTo == type);
                    int maxIterationsCount = 1;
                    if (targetExercise == null)
                        Debug.LogError($"Can't find exercise for training sportsman {type} and calculate count for lane quest objective. Set max objectives count as {maxIterationsCount} immediately.");
                    else
                        maxIterationsCount = ClampMaxObjectivesCountByLevel((int)Mathf.Min(6f, 720f / (float)targetExercise.duration.TotalMinutes - 1));
                    
                    // The + 1 makes the maximum reachable, since the integer Random.Range excludes
                    // its upper bound.
                    int iterationGoal = UnityEngine.Random.Range(minIterationsCount, maxIterationsCount + 1);
                    availableSportmansCopy.Remove(type);
                    return new SportObjectiveData
                    {
                        sportsmanType = type,
                        iterationsGoal = iterationGoal,
                    };
                }).ToList();
                
                // Quest data is built from the objectives in draw order; only the stored objective
                // array is sorted afterward.
                questDatas.Add(GenerateQuestDataFromObjectives(objectives));
                objectives.Sort();
                objectiveDatas.Add(objectives.ToArray());
            }
            
            // Pairs each quest with its objectives by index so the reorder below keeps them
            // together.
            var dataList = questDatas.Select((d, index) => new KeyValuePair<SportLaneQuestData, SportObjectiveData[]>(d, objectiveDatas[index])).ToList();
            // Ascending by total reward count, so the quest with the smallest rewards receives
            // QuestTypeIds[0].
            dataList.Sort(
                (a, b) => a.Key.rewards.Sum(r => r.count) - b.Key.rewards.Sum(r => r.count)
            );
            
            for (int i = 0; i < dataList.Count; i++)
            {
                // QuestTypeIds needs at least questsCount entries.
                dataList[i].Key.questTypeId = QuestTypeIds[i];
            }
            
            persistentData.questDatas = dataList.Select(e => e.Key).ToArray();
            persistentData.objectiveDatas = dataList.Select(e => e.Value).ToArray();
            
            // Cleared so the next generated cooldown uses the hourly length instead of the short
            // one.
            persistentData.firstEnter = false;
            persistentData.questState = LaneQuestState.WaitForNewQuests;
        }

        private IEnumerator StateTimer()
        {
            // Polled once per frame; a null timer ends the wait at once and completes the state.
            while (persistentData.questStateTimer != null && persistentData.questStateTimer.SecondsToFinish > 0)
            {
                yield return null;
            }
            
            Debug.Log("LaneQuests: cooldown state finished, let's go new state");
            onStateCompleted.Invoke();
        }

        public override void Release()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Returns the smaller of its argument and a cap that rises with player level: 1 up to
        /// level 12, then 2 from 13, 3 from 15, 4 from 18, 6 from 21 and 8 from 26.
        /// </summary>
        private int ClampMaxObjectivesCountByLevel(int level)
        {
            int maxByLevel = 1;
            if (PlayerProfile.level > 12)
                maxByLevel = 2;
            if (PlayerProfile.level > 14)
                maxByLevel = 3;
            if (PlayerProfile.level > 17)
                maxByLevel = 4;
            if (PlayerProfile.level > 20)
                maxByLevel = 6;
            if (PlayerProfile.level > 25)
                maxByLevel = 8;
            
            return Mathf.Min(level, maxByLevel);
        }
        
        /// <summary>
        /// Returns the count of the last table entry whose startLevel is at or below the level; for
        /// an ascending table with start levels 5 and 10, level 12 picks the second entry.
        /// </summary>
        private static int CalculateQuestCountByLevel(int level)
        {
            if (level < DataTables.instance.laneQuestsCounts[0].startLevel)
                return 0;

            for (int i = DataTables.instance.laneQuestsCounts.Length - 1; i >= 0; i--)
            {
                if (level >= DataTables.instance.laneQuestsCounts[i].startLevel)
                    return DataTables.instance.laneQuestsCounts[i].questsCount;
            }

            Debug.LogError($"Can't find lane quests count for level {level}, will be 0!");
            return 0;
        }

        protected override void LoadQuestFromPersistent()
        {
            if (persistentData == null)
            {
                Debug.LogError("Persistent data not ready for load, we can't load lane quest!");
                return;
            }
            
            Debug.Log("Loading lane quest from persistent data...");
            LaneQuestLogic questLogic = new LaneQuestLogic
            {
                CurrentStateTimer = persistentData.questStateTimer.SecondsToFinish > 0f ? persistentData.questStateTimer : null,
                State = persistentData.questState,
                IsLastProgressAccumulationFailed = persistentData.isLastProgressAccumulationFailed,
            };

            if (persistentData.questDatas.Length > 0)
            {
                for (int i = 0; i < persistentData.questDatas.Length; i++)
                {
                    var questData = persistentData.questDatas[i];
                    // Any quest without a type id gets the id at its position.
                    if (string.IsNullOrEmpty(questData.questTypeId))
                    {
                        questData.questTypeId = QuestTypeIds[i];
                    }
                }
                
                // Only the first quest data becomes the quest; its objectives merge all stored
                // objectives by sportsman type, one per type, each with a goal of 10.
                var quest = new SingleSportLaneQuest(persistentData.questDatas[0]);
                var usedObjectives =
                    from objDatas in persistentData.objectiveDatas
                    from obj in objDatas
                    group obj by obj.sportsmanType into grp
                    select new SportObjectiveData { sportsmanType = grp.Key, iterationsGoal = 10 };
                
                foreach (SportObjectiveData usedObjective in usedObjectives)
                {
                    quest.AddObjective(new SportObjectiveLogic<SportObjectiveData>(usedObjective, SportLaneQuestLogic.GetIterationsDone));
                }

                // Injected before it is added, so its dependencies are set before the logic uses
                // it.
                Binder.injector.Inject(quest, false);
                
                questLogic.AddQuest(quest);
            }

            // Replaces the previous logic, so the skip members read this timer from now on.
            LaneQuestLogic = questLogic;
        }
    }
}
