using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.EventSystem;
using IDateTime = GalraLio.MyGym.Core.IDateTime;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.Events;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Logic.Quests.Visitor
{
    /// <summary>
    /// The quest of one visitor: exercises (or stat points) to do in the gym. Each exercise the
    /// visitor finishes advances the objectives it matches; once all are done the quest can be
    /// claimed. When the visitor is kicked the quest loses its objectives and keeps the visitor's
    /// slot for a regeneration time, which the player may skip.
    /// </summary>
    public class VisitorQuestLogic :
        BaseQuestLogicWithObjectives<VisitorQuestLogic, VisitorQuestData, VisitorQuestObjectiveLogic, VisitorQuestObjectiveData>,
        ISkippable
    {
        private readonly IQuestRewardModifier<VisitorQuestLogic>[] rewardModifiers = new IQuestRewardModifier<VisitorQuestLogic>[] { };

        public VisitorQuestLogic(VisitorQuestData data, IQuestRewardModifier<VisitorQuestLogic>[] modifiers = null)
            : base(data)
        {
            if (modifiers != null)
                rewardModifiers = modifiers;
        }

        public VisitorQuestLogic(VisitorQuestData data, VisitorQuestObjectiveData[] objectives, IQuestRewardModifier<VisitorQuestLogic>[] modifiers = null)
            : this(data, modifiers)
        {
            foreach (var objective in objectives)
                AddObjective(objective);
        }

        [Inject] public IInjectionBinder Binder { get; set; }
        [Inject] public ISkipStrategy SkipStrategy { get; set; }
        [Inject] public LogicQuests LogicQuests { get; set; }
        [Inject] public SaveRequested SaveRequested { get; set; }
        [Inject] public IDateTime DateTime { get; set; }

        /// <summary>
        /// The coin bonus of the visitor's trainer as a fraction (0.25 adds a quarter of the base
        /// coins); unset for visitors without a trainer.
        /// </summary>
        public Func<float> GetCoinsBonusDelegate { get; set; }

        /// <summary>
        /// Set by the manager: empties the objectives of a quest whose visitor has gone.
        /// </summary>
        public Action<VisitorQuestLogic> RemoveObjectives_Callback { get; set; }

        public int VisitorId => data.visitorId;

        public override QuestRewards Reward => ApplyModifiers(GetRewardWithTrainerBonus());

        /// <summary>
        /// A trainer gets the experience the quest pays.
        /// </summary>
        public int TrainerExp => Reward.experience?.baseReward ?? 0;

        /// <summary>
        /// The trainer level needed to lead this visitor: the highest requirement among the
        /// unfinished objectives, each taking the least demanding equipment it can be done on.
        /// </summary>
        public int TrainerLevel
        {
            get
            {
                var level = 0;
                foreach (var objective in objectives.Where(o => !o.Completed))
                {
                    var suitable = DataTables.instance.estateTypes.Values
                        .Where(estateType => objective.CanUseEquipment(estateType))
                        .Select(estateType => estateType.trainerLevelRequirement)
                        .DefaultIfEmpty(0)
                        .Min();
                    level = Math.Max(level, suitable);
                }

                return level;
            }
        }

        /// <summary>
        /// True when the quest asks for exercises and all of them are simple ones.
        /// </summary>
        public bool IsSimpleExcercises => ExerciseObjectives.Any()
            && ExerciseObjectives.All(o => ExerciseEquipSelector.IsSimpleExercise(o.Exercise));

        /// <summary>
        /// True when the quest asks for exercises and all of them are on simple equipment.
        /// </summary>
        public bool IsSimpleEquipment => ExerciseObjectives.Any()
            && ExerciseObjectives.All(o => o.Exercise.equipment != null && ExerciseEquipSelector.IsSimpleEquipment(o.Exercise.equipment));

        private IEnumerable<VisitorQuestObjectiveLogic> ExerciseObjectives =>
            objectives.Where(o => o.Type == VisitorQuestType.Exercise && o.Exercise != null);

        public void AddObjective(VisitorQuestObjectiveData objectiveData)
        {
            var objective = new VisitorQuestObjectiveLogic(objectiveData);
            Binder?.injector.Inject(objective, false);
            AddObjective(objective);
        }

        /// <summary>
        /// Objectives added before the quest was injected get their dependencies now.
        /// </summary>
        [PostConstruct]
        public void InjectObjectives()
        {
            foreach (var objective in objectives)
                Binder.injector.Inject(objective, false);
        }

        /// <summary>
        /// An exercise the visitor finished counts for every unfinished objective it matches: the
        /// same exercise, or an exercise that raises the objective's stat.
        /// </summary>
        public void CompleteStep(Exercise exercise, int equipmentUpgradeLevel)
        {
            foreach (var objective in objectives.ToList())
            {
                if (objective.Completed)
                    continue;

                if ((objective.Type == VisitorQuestType.Exercise && objective.Exercise != null && objective.Exercise.id == exercise.id) ||
                    (objective.Type == VisitorQuestType.Stats && exercise.stats.Get(objective.ExerciseType) > 0))
                {
                    objective.CompleteSteps(exercise, equipmentUpgradeLevel);
                }
            }
        }

        /// <summary>
        /// Finishes every objective at once (skip all, tutorial).
        /// </summary>
        public void CompleteAllObjectives()
        {
            foreach (var objective in objectives.ToList())
            {
                if (!objective.Completed)
                    objective.CompleteSteps(objective.IterationsLeft);
            }
        }

        public bool CanUseEquipment(EstateType estateType, int tier)
        {
            return objectives.Any(o => o.CanUseEquipment(estateType, tier));
        }

        public bool CanUseEquipment(EstateType estateType)
        {
            return objectives.Any(o => o.CanUseEquipment(estateType));
        }

        public bool HasUncompletedExerciseOnEquipment(int estateTypeId)
        {
            return ExerciseObjectives.Any(o => !o.Completed && o.Exercise.equipment != null && o.Exercise.equipment.id == estateTypeId);
        }

        /// <summary>
        /// The reward the visitor would get using this equipment: the quest reward plus the bonus
        /// of the equipment's upgrade level.
        /// </summary>
        public QuestRewards CalculateEstimatedRewardsForEquipment(IEquipmentInfo equipmentInfo)
        {
            var result = GetRewardWithTrainerBonus();
            foreach (var objective in objectives)
                result += objective.CalculateEstimatedBonusRewardsForEquipment(equipmentInfo);

            return ApplyModifiers(result);
        }

        /// <summary>
        /// The visitor was sent away: the quest keeps its slot, without objectives, until the
        /// regeneration time is over.
        /// </summary>
        public void OnVisitorKick()
        {
            data.visitorId = -1;
            Timer = new TimerFloat(DataTables.instance.balanceData.Quests.VisitorQuests.regenQuestTime);
            RemoveObjectives_Callback?.Invoke(this);
            StaticEvent<SubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Send(this);
        }

        public override void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            base.OnPostLoad(timePassedSinceSave, loadTimeUTC);

            if (Timer != null)
                StaticEvent<SubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Send(this);
        }

        protected override void OnTimeRunOut()
        {
            StaticEvent<UnSubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Send(this);
            base.OnTimeRunOut();
        }

        #region Skipping

        public string SkipContextTag => "VisitorQuest";

        public ISkipSettings SkipSettings => LogicQuests.visitorQuests.RegenQuestSkipSettings;

        public SkipMode SkipMode => Timer == null
            ? SkipMode.Disabled
            : SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);

        public Cost SkipCost => Timer == null ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);

        public DateTime EndTime => Timer == null
            ? System.DateTime.MinValue
            : DateTime.UtcNow + TimeSpan.FromSeconds(Timer.SecondsToFinish);

        public float TotalTime => Timer?.SecondsTotal ?? 0;

        public float TimeLeft => Timer?.SecondsToFinish ?? 0;

        /// <summary>
        /// A full skip ends the regeneration at once (the quest then leaves the list); a partial
        /// one shortens it by the settings' ratio of the time left.
        /// </summary>
        public async Task<SkipResult> TrySkipAsync(ISkipSettings customSettings = null)
        {
            if (Timer == null)
                return SkipResult.Failed;

            var settings = customSettings ?? SkipSettings;
            var timeLeft = TimeLeft;
            var result = await SkipStrategy.TrySkipAsync(settings, timeLeft, SkipContextTag);

            if (result == SkipResult.Skipped)
            {
                Timer.FastForward(Timer.SecondsToFinish);
                UpdateTime();
            }
            else if (result == SkipResult.TimeReduced)
            {
                Timer.FastForward(settings.SkipRatio * timeLeft);
            }
            else
            {
                return SkipResult.Failed;
            }

            SaveRequested.Dispatch(SaveType.OnThisFrame);
            return result;
        }

        #endregion

        private QuestRewards GetRewardWithTrainerBonus()
        {
            var reward = base.Reward;
            var bonus = GetCoinsBonusDelegate?.Invoke() ?? 0f;
            var bonusCoins = (int) Math.Floor((reward.coins?.BaseReward.Amount ?? 0) * bonus);
            if (bonusCoins > 0)
                reward += new CurrencyQuestRewardItem<Coins>(0, bonusCoins, bonusCoins);

            return reward;
        }

        private QuestRewards ApplyModifiers(QuestRewards rewards)
        {
            foreach (var modifier in rewardModifiers)
                rewards = modifier.ApplyChangeIfNecessaryTo(this, rewards);

            return rewards;
        }
    }
}
