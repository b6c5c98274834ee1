/*
 * Builds daily quests for the player's current level from the daily quest balance table. Create
 * and ReCreateQuest read the kinds already held in LogicQuests.DailyQuests and choose a kind: the
 * backpack kind DailyQuest first, then regular kinds through PickRegularType. CreateQuest then
 * fills a DailyQuestData with a goal, complexity, subject and rewards, and wraps it with reward
 * modifiers. A regular kind is offered only when IsPossible finds a subject for it, and kinds not
 * yet held are preferred. GetQuestsCount and SlotUnlockLevel give how many quest slots a level
 * opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData.QuestsBalance;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Storables;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest
{
    /// <summary>
    /// Makes daily tasks for the player's level from the daily quest balance: the backpack task
    /// first, then regular tasks of kinds not already held, each with a random goal whose share of
    /// its range is the task's complexity and raises its reward.
    /// </summary>
    public class DailyQuestGenerator : IDailyQuestGenerator
    {
        /// <summary>
        /// Goal range of each regular kind.
        /// </summary>
        private static readonly Dictionary<DailyQuestType, (int min, int max)> goals = new Dictionary<DailyQuestType, (int min, int max)>
        {
            { DailyQuestType.Stats, (10, 20) },
            { DailyQuestType.Exercise, (2, 4) },
            { DailyQuestType.ExerciseTier, (3, 6) },
            { DailyQuestType.ExerciseTotal, (5, 10) },
            { DailyQuestType.Equipment, (3, 5) },
            { DailyQuestType.VisitorQuest, (2, 4) },
            { DailyQuestType.ClaimDailyReward, (1, 1) },
            { DailyQuestType.VideoAd, (1, 2) },
            { DailyQuestType.BuyEquip, (1, 1) },
        };

        /// <summary>
        /// The backpack task pays one of the building materials.
        /// </summary>
        private static readonly Func<StorableType>[] backpackRewards =
        {
            Storable.OfType<Brick>, Storable.OfType<Cement>, Storable.OfType<Ruler>, Storable.OfType<Drill>,
            Storable.OfType<Saw>, Storable.OfType<ProductionHelmet>, Storable.OfType<Ink>, Storable.OfType<Hammer>
        };

        /// <summary>
        /// Filled by injection; Create, ReCreateQuest and every private helper read these, so none
        /// of them may run before injection.
        /// </summary>
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public LogicQuests LogicQuests { get; set; }
        [Inject] public RewardModifiersFactory<DailyQuest> RewardModifiersFactory { get; set; }

        /// <summary>
        /// Evaluated again on each access, never cached in the generator.
        /// </summary>
        private static DailyQuestBalance Balance => DataTables.instance.balanceData.Quests.DailyQuests;

        /// <summary>
        /// The base slot plus one per unlock level; e.g. three unlock levels give at most 4 quests.
        /// </summary>
        public int MaxDailyQuests => Balance.slotUnlockLevels.Length + 1;

        public int GetQuestsCount(int level)
        {
            // Below startLevel there are no quests. From it on, the base slot counts plus one per
            // unlock level reached: unlock levels {5, 10, 15} at level 12 give 1 + 2 = 3.
            if (level < Balance.startLevel)
                return 0;

            return 1 + Balance.slotUnlockLevels.Count(slotLevel => slotLevel <= level);
        }

        public int SlotUnlockLevel(int slotIndex)
        {
            // slotIndex indexes slotUnlockLevels directly, so entry 0 is the level of the second
            // slot, since the first opens at startLevel. An index outside the array throws.
            return Balance.slotUnlockLevels[slotIndex];
        }

        public IEnumerable<DailyQuest> Create(int count)
        {
            // Kinds already held. Each new kind is appended inside the loop, so later picks in the
            // same call avoid it too.
            var held = LogicQuests.DailyQuests.Quests.Select(quest => quest.DailyQuestType).ToList();
            var result = new List<DailyQuest>();

            for (int i = 0; i < count; i++)
            {
                // While no backpack quest is held, the next quest becomes one; every quest after
                // it is regular. E.g. count 3 with nothing held gives DailyQuest, then two regular
                // kinds that differ while free kinds remain. A count of 0 or less returns an empty
                // list.
                var type = held.Contains(DailyQuestType.DailyQuest) ? PickRegularType(held) : DailyQuestType.DailyQuest;
                held.Add(type);
                result.Add(CreateQuest(type));
            }

            return result;
        }

        /// <summary>
        /// A backpack task is followed by a new backpack task; a regular one by a regular task of
        /// another kind when one is free.
        /// </summary>
        public DailyQuest ReCreateQuest(DailyQuest quest)
        {
            // A replaced backpack quest is followed by a fresh backpack quest with a new reward
            // material.
            if (quest.DailyQuestType == DailyQuestType.DailyQuest)
                return CreateQuest(DailyQuestType.DailyQuest);

            // Picks among kinds missing from the current quest list; if every possible kind is
            // held, a held kind may repeat.
            var held = LogicQuests.DailyQuests.Quests.Select(q => q.DailyQuestType).ToList();
            return CreateQuest(PickRegularType(held));
        }

        private DailyQuestType PickRegularType(List<DailyQuestType> held)
        {
            // possible keeps the order of goals, and free drops the held kinds. When every
            // possible kind is held, the pick falls back to all possible kinds, so duplicates
            // appear instead of a failure.
            var possible = goals.Keys.Where(IsPossible).ToList();
            var free = possible.Where(type => !held.Contains(type)).ToList();
            var candidates = free.Count > 0 ? free : possible;

            // The int overload of UnityEngine Random.Range excludes its max, so the index runs
            // from 0 to Count - 1. Stats, ExerciseTier, ExerciseTotal, VisitorQuest and VideoAd
            // are always possible, so candidates is never empty.
            return candidates[Random.Range(0, candidates.Count)];
        }

        private bool IsPossible(DailyQuestType type)
        {
            // Kinds that need a subject are offered only when one exists. Equipment kinds need
            // some equipment open at the player's level, and ClaimDailyReward needs the daily
            // bonus open at this level.
            switch (type)
            {
                case DailyQuestType.ClaimDailyReward:
                    return LogicQuests.DailyBonus.IsAvailableByLevel();
                case DailyQuestType.Exercise:
                case DailyQuestType.Equipment:
                case DailyQuestType.BuyEquip:
                    return RandomEquipment() != null;
                default:
                    return true;
            }
        }

        private DailyQuest CreateQuest(DailyQuestType type)
        {
            var level = PlayerProfile.level;
            var data = new DailyQuestData { dailyQuestType = type };

            if (type == DailyQuestType.DailyQuest)
            {
                // The goal is the number of other slots at this level, at least 1. E.g. 3 slots
                // give a goal of 2, and a count of 0 below startLevel still gives 1.
                data.iterationsGoal = Math.Max(1, GetQuestsCount(level) - 1);
                // Full complexity, so this quest's rewards are always twice the per-level base.
                data.complexity = 1f;
                // Picks one of the eight material factories at random and invokes it.
                data.rewardResource = backpackRewards[Random.Range(0, backpackRewards.Length)]();
            }
            else
            {
                var (min, max) = goals[type];
                // max + 1 because the int Random.Range excludes its max; this makes max itself
                // reachable.
                data.iterationsGoal = Random.Range(min, max + 1);
                // Complexity is the goal's place in its range, in (0, 1]. For Stats (10, 20), a
                // goal of 15 gives 6 / 11 ≈ 0.545, and a one-value range such as (1, 1) always
                // gives 1.
                data.complexity = (float) (data.iterationsGoal - min + 1) / (max - min + 1);
                FillSubject(data, type, level);
            }

            // Rewards grow with level and with 1 + complexity, then Math.Round (halves to even)
            // makes them int. E.g. 10 coins per level at level 5 with complexity 0.5 give 10 × 5 ×
            // 1.5 = 75.
            data.rewardCoins = (int) Math.Round(Balance.rewardCoinsPerLevel * level * (1 + data.complexity));
            data.rewardExp = (int) Math.Round(Balance.rewardExpPerLevel * level * (1 + data.complexity));

            // The modifiers are built from the finished data, including the rewards computed
            // above.
            return DailyQuest.Create(data, RewardModifiersFactory.CreateListFor(data));
        }

        /// <summary>
        /// What the task is about: a stat, an exercise tier, or equipment and one of its exercises,
        /// among those the level opens.
        /// </summary>
        private void FillSubject(DailyQuestData data, DailyQuestType type, int level)
        {
            var selector = LogicQuests.exerciseEquipSelector;
            switch (type)
            {
                case DailyQuestType.Stats:
                    // For Stats, relatedId holds the exercise type cast to int.
                    data.relatedId = (int) selector.GetRandomExerciseType(level);
                    break;
                case DailyQuestType.ExerciseTier:
                    // A tier from 1 up to the highest tier this level opens, inclusive.
                    data.relatedId = Random.Range(1, ExerciseEquipSelector.MaxExerciseTier(level) + 1);
                    break;
                case DailyQuestType.Exercise:
                case DailyQuestType.Equipment:
                case DailyQuestType.BuyEquip:
                    data.equipment = RandomEquipment();
                    // relatedId mirrors the equipment id, so all three equipment kinds keep their
                    // subject in the same field.
                    data.relatedId = data.equipment.id;
                    // Only the Exercise kind also names one exercise on that equipment.
                    if (type == DailyQuestType.Exercise)
                        data.exercise = selector.GetRandomExercise(level, data.equipment, true);
                    break;
            }
        }

        private EstateType RandomEquipment()
        {
            // Asks for one random equipment open at the player's level and accepts every estate
            // type. FirstOrDefault gives null when there is none, and IsPossible relies on that
            // null.
            return LogicQuests.exerciseEquipSelector
                .GetRandomEquipment(PlayerProfile.level, true, estateType => true, 1)
                .FirstOrDefault();
        }
    }
}
