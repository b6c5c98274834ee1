/*
 * Tracks progress and rewards for one visitor quest objective, which is either an exercise
 * objective (repeat one exercise) or a stats objective (collect points of one exercise type's
 * stat). Each completed step adds coins and experience to totals kept on the data object, scaled
 * by equipment upgrade multipliers from the balance tables, and then passes the step count to the
 * base class. The reward properties return those totals plus the remaining iterations priced
 * without any upgrade multiplier. Separate estimates give the extra bonus that upgraded equipment
 * would add and the cost to skip the rest. The constructor rebuilds missing totals in saved data
 * from the iterations already done.
 */
namespace GalraLio.MyGym.Logic.Quests.Visitor
{
    using Base;
    using Data;
    using Data.BalanceData.QuestsBalance;
    using Data.Estate;
    using Data.Estate.Info;
    using Data.Quests.Visitor;
    using Helpers;
    using Logic.Currencies;
    using Logic.Common.SkipLogic.Strategies;
    using Logic.Common.SkipLogic.Settings;

    using Newtonsoft.Json;

    using System;
    using System.Linq;

    using UnityEngine;

    /// <summary>
    /// With opt-in serialization only members marked for JSON are written; none declared in this
    /// class are marked, so its progress is held in the data object.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class VisitorQuestObjectiveLogic : BaseQuestObjectiveLogic<VisitorQuestObjectiveData>
    {
        /// <summary>
        /// Set by injection, not by the constructor; GetRemainingSkipCost dereferences it for
        /// exercise objectives, so it must be assigned before that call.
        /// </summary>
        [Inject] public ISkipStrategy SkipStrategy { get; set; }

        public VisitorQuestObjectiveLogic(VisitorQuestObjectiveData data)
            : base(data)
        {
            // Runs only for saved progress with at least one step done but either total still
            // zero. Both totals are recomputed at base rate with no upgrade multiplier, and both
            // are overwritten when either recomputed value is larger, so a stored non-zero total
            // can also be replaced by a smaller one. Example: an exercise objective with 3 steps
            // done, 10 coins per exercise and stored coins 0 gets 30 coins.
            if (data.iterationsDone > 0 &&
                (data.accumulatedCoinsReward == 0 ||
                 data.accumulatedExperienceReward == 0))
            {
                int accumulatedCoinsReward = CompatGetRewardCoinsForDoneIterations();
                int accumulatedExperienceReward = CompatGetRewardExpForDoneIterations();

                if (accumulatedCoinsReward > data.accumulatedCoinsReward ||
                    accumulatedExperienceReward > data.accumulatedExperienceReward)
                {
                    Debug.LogFormat(
                        "Fixing Visitor Quest objective accumulated reward. Steps done: {0}, Coins: {1} (was {2}), Experience: {3} (was {4}).",
                        this.IterationsDone,
                        accumulatedCoinsReward,
                        data.accumulatedCoinsReward,
                        accumulatedExperienceReward,
                        data.accumulatedExperienceReward);

                    data.accumulatedCoinsReward = accumulatedCoinsReward;
                    data.accumulatedExperienceReward = accumulatedExperienceReward;
                }
            }
        }

        /// <summary>
        /// Accumulated coins plus the remaining iterations at base rate; upgrade multipliers only
        /// count once steps are completed. With 20 accumulated, 10 coins per exercise and 2
        /// iterations left this is 40.
        /// </summary>
        public override int CoinsReward
        {
            get { return GetBaseCoinsReward(); }
        }

        public override int ExperienceReward
        {
            get { return GetBaseExperienceReward(); }
        }

        public VisitorQuestType Type
        {
            get { return data.type; }
        }

        public ExerciseType ExerciseType
        {
            // For stats objectives this picks which stat of an exercise or estate counts and which
            // StatsObjectives balance entry applies.
            get { return data.exerciseType; }
        }

        public Exercise Exercise
        {
            get { return data.exercise; }
        }

        /// <summary>
        /// Records one use of equipment at the given upgrade level, which indexes the upgrade
        /// multiplier arrays and so must be within their range. An exercise objective always
        /// advances by one step and ignores the passed exercise, paying its own exercise's profits
        /// times the multipliers. A stats objective advances by the passed exercise's stat value
        /// for ExerciseType, capped at the iterations left; a zero value changes neither progress
        /// nor rewards.
        /// </summary>
        public void CompleteSteps(Exercise exercise, int equipmentUpgradeLevel)
        {
            if (Completed)
            {
                Debug.LogError("Trying to call CompleteSteps for completed objective ");
                return;
            }

            if (Type == VisitorQuestType.Exercise)
            {
                // Each term is floored on its own before being added, so fractions are dropped per
                // call: 10 coins at multiplier 1.25 adds 12.
                data.accumulatedCoinsReward += Mathf.FloorToInt(data.exercise.profits.coins * DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[equipmentUpgradeLevel]);
                data.accumulatedExperienceReward += Mathf.FloorToInt(data.exercise.profits.exp * DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[equipmentUpgradeLevel]);

                base.CompleteSteps(1);
            }
            else if (Type == VisitorQuestType.Stats)
            {
                // Example: 4 iterations left and an exercise giving 6 stat points yields 4 steps;
                // the 2 extra points are dropped.
                int steps = Mathf.Min(this.IterationsLeft, exercise.stats.Get(this.ExerciseType));
                if (steps > 0)
                {
                    StatsObjectiveBalance statsObjectiveBalance;
                    // Reward per step is the stats multiplier times the upgrade multiplier, e.g. 3
                    // steps, multiplier 2 and upgrade multiplier 1.5 give floor(9) = 9 coins.
                    // Without a balance entry for the type the stats multiplier is taken as 1.
                    if (DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance))
                    {
                        data.accumulatedCoinsReward += Mathf.FloorToInt(steps * statsObjectiveBalance.coinsRewardMultiplier * DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[equipmentUpgradeLevel]);
                        data.accumulatedExperienceReward += Mathf.FloorToInt(steps * statsObjectiveBalance.experienceRewardMultiplier * DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[equipmentUpgradeLevel]);
                    }
					else
					{ 
						data.accumulatedCoinsReward += Mathf.FloorToInt(steps * DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[equipmentUpgradeLevel]);
						data.accumulatedExperienceReward += Mathf.FloorToInt(steps * DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[equipmentUpgradeLevel]);
					}

                    // Rewards are added before the base class records the steps, using the count
                    // already capped at what was left.
                    base.CompleteSteps(steps);
                }
            }
            else
                Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
        }

        /// <summary>
        /// Advances by a raw step count with no equipment involved: both objective types are paid
        /// at the first entry of each upgrade multiplier array. Steps are capped at the iterations
        /// left, and a zero or negative count changes nothing.
        /// </summary>
        public override void CompleteSteps(int steps)
        {
            if (Completed)
            {
                Debug.LogError("Trying to call CompleteSteps for completed objective ");
                return;
            }

            steps = Math.Min(this.IterationsLeft, steps);
            if (steps > 0)
            {

                if (Type == VisitorQuestType.Exercise)
                {
                    // Unlike the equipment overload, which always takes one exercise step, this
                    // multiplies the profits by the capped step count before flooring.
                    data.accumulatedCoinsReward += Mathf.FloorToInt(steps * data.exercise.profits.coins * DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[0]);
                    data.accumulatedExperienceReward += Mathf.FloorToInt(steps * data.exercise.profits.exp * DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[0]);

                    base.CompleteSteps(steps);
                }
                else if (Type == VisitorQuestType.Stats)
                {
                    StatsObjectiveBalance statsObjectiveBalance;
                    if (DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance))
                    {
                        data.accumulatedCoinsReward += Mathf.FloorToInt(steps * statsObjectiveBalance.coinsRewardMultiplier * DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[0]);
                        data.accumulatedExperienceReward += Mathf.FloorToInt(steps * statsObjectiveBalance.experienceRewardMultiplier * DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[0]);
                    }
					else
					{
						data.accumulatedCoinsReward += Mathf.FloorToInt(steps * DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[0]);
						data.accumulatedExperienceReward += Mathf.FloorToInt(steps * DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[0]);
					}
					


                    base.CompleteSteps(steps);
                }
                else
                    Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
            }
        }

        /// <summary>
        /// Price to skip what is left. Exercise objectives ask SkipStrategy for the cost of one
        /// exercise's duration in seconds, counting a null result as 0; that cost does not depend
        /// on IterationsLeft. Stats objectives charge skipCost per remaining iteration, floored,
        /// and fall through to 0 when the balance table has no entry for ExerciseType.
        /// </summary>
        public int GetRemainingSkipCost(ISkipSettings skipSettings)
        {
            switch (this.Type)
            {
                case VisitorQuestType.Exercise:
                    return SkipStrategy.GetSkipCost(skipSettings, (float)data.exercise.duration.TotalSeconds)?.value ?? 0;
                case VisitorQuestType.Stats:
                    StatsObjectiveBalance statsObjectiveBalance;

                    if (DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance))
                    {
                        return Mathf.FloorToInt(this.IterationsLeft * statsObjectiveBalance.skipCost);
                    }

                    break;
                default:
                    Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Estimates only the extra reward above base rate that this equipment would add. No
        /// equipment, or upgrade level 0, gives zero coins and experience without reading the
        /// tables; otherwise the two helpers below build the coin and experience ranges.
        /// </summary>
        public QuestRewards CalculateEstimatedBonusRewardsForEquipment(IEquipmentInfo equipmentInfo)
        {
            if (equipmentInfo != null &&
                equipmentInfo.upgradeLevel > 0)
            {
                return new QuestRewards(
                    GetCoinsBonusRewardForEquipment(equipmentInfo),
                    GetExperienceBonusRewardForEquipment(equipmentInfo));
            }

            return new QuestRewards(
                new CurrencyQuestRewardItem<Coins>(0),
                new ExpQuestRewardItem(0));
        }

        /// <summary>
        /// True only for usable estate types while the objective is not completed. An exercise
        /// objective needs its exercise id among the estate's exercise ids and its own exercise
        /// tier equal to tier. A stats objective needs the estate's stat for ExerciseType to be
        /// positive and ignores tier. Any other type returns false.
        /// </summary>
        public bool CanUseEquipment(EstateType estateType, int tier)
        {
            if (estateType.isUsable &&
                !Completed)
            {
                if (this.Type == VisitorQuestType.Exercise)
                {
                    foreach (var id in estateType.exercisesIds)
                    {
                        if (id == Exercise.id &&
                            Exercise.tier == tier)
                        {
                            return true;
                        }
                    }
                }
                else if (this.Type == VisitorQuestType.Stats)
                {
                    return estateType.stats.Get(this.ExerciseType) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Same as the tiered overload, except that an exercise objective matches on exercise id
        /// alone, whatever its tier.
        /// </summary>
        public bool CanUseEquipment(EstateType estateType)
        {
            if (estateType.isUsable &&
                !Completed)
            {
                if (this.Type == VisitorQuestType.Exercise)
                {
                    foreach (var id in estateType.exercisesIds)
                    {
                        if (id == Exercise.id)
                        {
                            return true;
                        }
                    }
                }
                else if (this.Type == VisitorQuestType.Stats)
                {
                    return estateType.stats.Get(this.ExerciseType) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Exercise profits are whole numbers, so no flooring is needed; stats objectives use the
        /// balance multiplier, or one coin per remaining iteration when there is no entry.
        /// </summary>
        private int GetBaseCoinsReward()
        {
            if (this.Type == VisitorQuestType.Exercise)
            {
                return data.accumulatedCoinsReward + (data.exercise.profits.coins * this.IterationsLeft);
            }
            else if (this.Type == VisitorQuestType.Stats)
            {
                StatsObjectiveBalance statsObjectiveBalance;

                if (DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance))
                {
                    return data.accumulatedCoinsReward + Mathf.FloorToInt(this.IterationsLeft * statsObjectiveBalance.coinsRewardMultiplier);
                }

                return data.accumulatedCoinsReward + this.IterationsLeft;
            }
            else
            {
                Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
                return 0;
            }
        }

        /// <summary>
        /// The first branch is taken whenever an exercise is set, whatever Type is, while the coin
        /// version branches on Type; only when no exercise is set does the Type check decide.
        /// </summary>
        private int GetBaseExperienceReward()
        {
            if (Exercise != null)
            {
                return data.accumulatedExperienceReward + (data.exercise.profits.exp * this.IterationsLeft);
            }
            else if (this.Type == VisitorQuestType.Stats)
            {
                StatsObjectiveBalance statsObjectiveBalance;

                if (DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance))
                {
                    return data.accumulatedExperienceReward + Mathf.FloorToInt(this.IterationsLeft * statsObjectiveBalance.experienceRewardMultiplier);
                }

                return data.accumulatedExperienceReward + this.IterationsLeft;
            }
            else
            {
                Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
                return 0;
            }
        }

        /// <summary>
        /// The bonus is the part of the upgrade multiplier above 1, clamped at 0 so a multiplier
        /// below 1 never subtracts. Exercise objectives give one step's bonus as both minimum and
        /// maximum: 10 coins at multiplier 1.5 give 5. Stats objectives pass tier 0, which
        /// CanUseEquipment ignores for them.
        /// </summary>
        private CurrencyQuestRewardItem<Coins> GetCoinsBonusRewardForEquipment(IEquipmentInfo equipmentInfo)
        {
            if (Type == VisitorQuestType.Exercise)
            {
                if (this.IterationsLeft > 0 &&
                    CanUseEquipment(equipmentInfo.estateType, Exercise.tier))
                {
                    int baseReward = Mathf.FloorToInt(data.exercise.profits.coins * Mathf.Max(0, DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[equipmentInfo.upgradeLevel] - 1));
                    return new CurrencyQuestRewardItem<Coins>(0, baseReward, baseReward);
                }
            }
            else if (this.Type == VisitorQuestType.Stats)
            {
                if (this.IterationsLeft > 0 && CanUseEquipment(equipmentInfo.estateType, 0))
                {
                    StatsObjectiveBalance statsObjectiveBalance;
                    bool hasBalance = DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance);

                    int minReturn = 0;
                    // The range spans the weakest and strongest of the estate's exercises for this
                    // stat, each capped at the iterations left. With stat values 2 and 5, 4
                    // iterations left, upgrade multiplier 1.5 and stats multiplier 2, the minimum
                    // is floor(2 × 0.5 × 2) = 2 and the maximum floor(4 × 0.5 × 2) = 4. LINQ Min
                    // and Max throw on an empty sequence, so the estate type must list at least
                    // one exercise.
                    int minSteps = Mathf.Min(this.IterationsLeft, equipmentInfo.estateType.exercises.Min(x => x.stats.Get(this.ExerciseType)));
                    if (minSteps > 0)
                    {
                        minReturn = Mathf.FloorToInt(
                            minSteps *
                            Mathf.Max(0, DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[equipmentInfo.upgradeLevel] - 1) *
                            (!hasBalance ? 1 : statsObjectiveBalance.coinsRewardMultiplier));
                    }

                    int maxReturn = 0;
                    int maxSteps = Mathf.Min(this.IterationsLeft, equipmentInfo.estateType.exercises.Max(x => x.stats.Get(this.ExerciseType)));
                    if (maxSteps > 0)
                    {
                        maxReturn = Mathf.FloorToInt(
                            maxSteps *
                            Mathf.Max(0, DataTables.instance.balanceData.Equipment.Upgrades.coinsRewardMultipliers[equipmentInfo.upgradeLevel] - 1) *
                            (!hasBalance ? 1 : statsObjectiveBalance.coinsRewardMultiplier));
                    }

                    return new CurrencyQuestRewardItem<Coins>(0, minReturn, maxReturn);
                }
            }
            else
                Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");

            // Reached when nothing is left to do, the equipment cannot be used, or the type is
            // unknown.
            return new CurrencyQuestRewardItem<Coins>(0);
        }

        /// <summary>
        /// Experience counterpart of the coin bonus, built the same way from the experience
        /// multipliers and following the same minimum and maximum step rule.
        /// </summary>
        private ExpQuestRewardItem GetExperienceBonusRewardForEquipment(IEquipmentInfo equipmentInfo)
        {
            if (this.Type == VisitorQuestType.Exercise)
            {
                if (this.IterationsLeft > 0 && CanUseEquipment(equipmentInfo.estateType, Exercise.tier))
                {
                    int baseReward = Mathf.FloorToInt(data.exercise.profits.exp * Mathf.Max(0, DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[equipmentInfo.upgradeLevel] - 1));
                    return new ExpQuestRewardItem(0, baseReward, baseReward);
                }
            }
            else if (this.Type == VisitorQuestType.Stats)
            {
                if (this.IterationsLeft > 0 && CanUseEquipment(equipmentInfo.estateType, 0))
                {
                    StatsObjectiveBalance statsObjectiveBalance;
                    bool hasBalance = DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance);

                    int minReturn = 0;
                    // Minimum and maximum match when every exercise on the estate gives the same
                    // stat value, or when both exceed the iterations left.
                    int minSteps = Mathf.Min(this.IterationsLeft, equipmentInfo.estateType.exercises.Min(x => x.stats.Get(this.ExerciseType)));
                    if (minSteps > 0)
                    {
                        minReturn = Mathf.FloorToInt(
                            minSteps *
                            Mathf.Max(0, DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[equipmentInfo.upgradeLevel] - 1) *
                            (!hasBalance ? 1 : statsObjectiveBalance.experienceRewardMultiplier));
                    }

                    int maxReturn = 0;
                    int maxSteps = Mathf.Min(this.IterationsLeft, equipmentInfo.estateType.exercises.Max(x => x.stats.Get(this.ExerciseType)));
                    if (maxSteps > 0)
                    {
                        maxReturn = Mathf.FloorToInt(
                            maxSteps *
                            Mathf.Max(0, DataTables.instance.balanceData.Equipment.Upgrades.experienceRewardMultipliers[equipmentInfo.upgradeLevel] - 1) *
                            (!hasBalance ? 1 : statsObjectiveBalance.experienceRewardMultiplier));
                    }

                    return new ExpQuestRewardItem(0, minReturn, maxReturn);
                }
            }
            else
            {
                Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
            }

            return new ExpQuestRewardItem(0);
        }

        /// <summary>
        /// Rebuilds coins for steps already done at base rate, with no upgrade multiplier and one
        /// floor over the whole count, so it can differ from a total built call by call. Only the
        /// constructor calls it.
        /// </summary>
        private int CompatGetRewardCoinsForDoneIterations()
        {
            if (Type == VisitorQuestType.Exercise)
            {
                return data.exercise.profits.coins * this.IterationsDone;
            }
            else if (this.Type == VisitorQuestType.Stats)
            {
                StatsObjectiveBalance statsObjectiveBalance;

                if (DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance))
                {
                    return Mathf.FloorToInt(this.IterationsDone * statsObjectiveBalance.coinsRewardMultiplier);
                }

                return this.IterationsDone;
            }
            else
            {
                Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
                return 0;
            }
        }

        /// <summary>
        /// Experience counterpart; like GetBaseExperienceReward it takes the exercise branch
        /// whenever an exercise is set.
        /// </summary>
        private int CompatGetRewardExpForDoneIterations()
        {
            if (Exercise != null)
            {
                return data.exercise.profits.exp * this.IterationsDone;
            }
            else if (this.Type == VisitorQuestType.Stats)
            {
                StatsObjectiveBalance statsObjectiveBalance;

                if (DataTables.instance.balanceData.Quests.VisitorQuests.StatsObjectives.TryGetValue(ExerciseType, out statsObjectiveBalance))
                {
                    return Mathf.FloorToInt(this.IterationsDone * statsObjectiveBalance.experienceRewardMultiplier);
                }

                return this.IterationsDone;
            }
            else
            {
                Debug.LogError("VisitorQuestObjectiveLogic : wrong quest type");
                return 0;
            }
        }
    }
}
