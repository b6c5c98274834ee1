/*
 * A visitor whose workout is steered by an assigned trainer. It finds that trainer lazily among
 * all persons and limits equipment to what both its visitor quest and the trainer's level allow.
 * For the next unfinished objective it picks equipment, and the exercise to do on it. The quest's
 * results feed back to the trainer: claiming grants trainer experience, and the quest's coin bonus
 * is read from the trainer. Entering the Leaving state unassigns the client from its trainer and
 * clears the cached lookup.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using GalraLio.MyGym.Core.EventSystem;

using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Quests.Visitor;

using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Persons.Tasks;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Quests.Visitor;

namespace GalraLio.MyGym.Logic.Persons
{
    public class PersonTrainerClient : PersonVisitor, IPersonTrainerClientInfo, IPersonVisitorInfo, IPersonInfo
    {
        #region Properties

        /// <summary>
        /// Narrows the base data to the trainer-client type; the cast holds because both
        /// constructors only accept PersonTrainerClientData.
        /// </summary>
        protected new PersonTrainerClientData data
        {
            get { return (PersonTrainerClientData) base.data; }
        }
        
        public override bool isPlayerControllable {get { return false; }}

        public override bool canBeTrainedByPlayer {get { return false; }}

        public override bool CanPerformFullIdle {get { return !Game.IsInMainMode; }}

        /// <summary>
        /// Since &amp;&amp; binds tighter than ||, idle routines in main mode need Idle or InQueue
        /// plus either no quest or a quest that is completed but not yet claimed; outside main mode
        /// the visitor rules apply.
        /// </summary>
        public override bool CanPerformIdleRoutines {get { return Game.IsInMainMode
            ? (state == PersonState.Idle ||
               state == PersonState.InQueue) &&
            (visitorQuest == null || visitorQuest.Completed && !visitorQuest.Claimed)
            : base.CanPerformIdleRoutines;
        }}

        /// <summary>
        /// Scans every person for the first PersonTrainer whose IsTrainingClient accepts this
        /// client. A null result is not cached, so the scan repeats on each read until a trainer is
        /// found; Unassign clears the cache.
        /// </summary>
        public PersonTrainer Trainer {
            get {
                if (_cachedTrainer == null)
                {
                    _cachedTrainer = PersonManager.persons.Values.OfType<PersonTrainer>().FirstOrDefault(p => p.IsTrainingClient(this));
                }
                
                return _cachedTrainer;
            } 
        }
        #endregion
        
        #region Constructors
        
        public PersonTrainerClient(PersonTrainerClientData personData) : base(personData)
        {
        }

        public PersonTrainerClient(PersonTrainerClientData personTrainerClientData, PersonVisitor convertFrom) : base(personTrainerClientData, convertFrom)
        {
        }
        #endregion
        
        #region Operations

        public static Person Instantiate(PersonData personData, bool strict)
        {
            // Compares exact runtime types, so data of any derived type does not match and null is
            // returned.
            if (personData.GetType() == typeof(PersonTrainerClientData))
            {
                var data = personData as PersonTrainerClientData;
                return new PersonTrainerClient(data);
            }

            return null;
        }

        public override void OnPostCreate(EntranceMode entranceMode)
        {
            SetTask(new TaskIdle());

            base.OnPostCreate(entranceMode);
        }

        /// <summary>
        /// A converted client keeps the quest object from the visitor it came from, and
        /// SetupVisitorQuest does nothing once a quest exists, so the trainer coin bonus has to be
        /// bound here.
        /// </summary>
        public override void OnConverted(RoomType newRoomName, EntranceMode entranceMode)
        {
            base.OnConverted(newRoomName, entranceMode);
            
            if (visitorQuest != null)
            {
                visitorQuest.GetCoinsBonusDelegate = GetTrainerCoinsBonus;
            }
        }

        public override void OnStateChanged(PersonState oldState, PersonState newState)
        {
            base.OnStateChanged(oldState, newState);

            // Leaving removes this client from its trainer, so the trainer no longer counts it.
            if (newState == PersonState.Leaving)
            {
                Unassign();
            }
        }

        /// <summary>
        /// Without a trainer this logs an error and returns false without claiming, even when
        /// forceClaim is set.
        /// </summary>
        public override bool ClaimQuestRequest(bool forceClaim = false)
        {
            var personTrainer = Trainer;
            if (personTrainer != null) {
                if (visitorQuest != null && visitorQuest.Completed && !visitorQuest.Claimed) {
                    // The experience value is read before the claim; the trainer only receives it
                    // if the base claim succeeds.
                    int trainerExp = visitorQuest.TrainerExp;

                    if (base.ClaimQuestRequest(forceClaim)) {
                        personTrainer.AddExp(trainerExp);
                        return true;
                    }
                }
            }else {
                Debug.LogError("Trainer is unassigned while trying to claim quest!");
            }

            return false;
        }

        protected override void SetupVisitorQuest()
        {
            base.SetupVisitorQuest();

            if (visitorQuest != null)
            {
                visitorQuest.GetCoinsBonusDelegate = GetTrainerCoinsBonus;
            }
        }

        /// <summary>
        /// Returns at most one estate type per unfinished objective: the first in input order that
        /// the trainer's level and the objective both allow. The same type can appear twice if two
        /// objectives accept it. The list is empty when there is no quest, or the quest is
        /// completed or claimed.
        /// </summary>
        public List<EstateType> SelectSuitableEstateType(IEnumerable<EstateType> estateTypes)
        {
            List<EstateType> suitableEstates = new List<EstateType>();
            if (visitorQuest != null && !visitorQuest.Completed && !visitorQuest.Claimed)
            {
                // Materialised once so the input is not enumerated again for every objective.
                EstateType[] estateTypesArray = estateTypes.ToArray();
                foreach (VisitorQuestObjectiveLogic objective in visitorQuest.Objectives)
                {
                    if (objective.Completed) continue;

                    var estateType = estateTypesArray.FirstOrDefault(e => e.trainerLevelRequirement <= Trainer.level && objective.CanUseEquipment(e));
                    if (estateType != null)
                    {
                        suitableEstates.Add(estateType);
                    }
                }
            }
            return suitableEstates;
        }

        /// <summary>
        /// Walks unfinished objectives in order and returns the first equipment, in input order,
        /// that is in this person's room, passes the caller's check, meets the trainer's level and
        /// suits that objective. Returns null if nothing matches.
        /// </summary>
        public Equipment SelectSuitableEquipment(IEnumerable<Equipment> equipment, System.Func<Equipment, bool> conformityCheck)
        {
            if (visitorQuest != null && !visitorQuest.Completed && !visitorQuest.Claimed)
            {
                Equipment[] equipmentArray = equipment.ToArray();
                foreach (VisitorQuestObjectiveLogic objective in visitorQuest.Objectives)
                {
                    if (objective.Completed) continue;

                    var equipmentResult = equipmentArray
                        .FirstOrDefault(e => e.roomName == roomType && conformityCheck(e) && e.estateType.trainerLevelRequirement <= Trainer.level && objective.CanUseEquipment(e.estateType));
                    if (equipmentResult != null)
                    {
                        return equipmentResult;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Only Exercise and Stats objectives are considered; other objective types are skipped.
        /// The first unfinished objective with any usable match decides the result, and exercise is
        /// null when nothing is found.
        /// </summary>
        public Equipment SelectTrainingEquipmentCandidateAndExercise(IEnumerable<Equipment> equipment, out Exercise exercise)
        {
            if (visitorQuest != null && !visitorQuest.Completed && !visitorQuest.Claimed)
            {
                Equipment[] equipmentArray = equipment.ToArray();
                foreach (VisitorQuestObjectiveLogic objective in visitorQuest.Objectives)
                {
                    if (objective.Completed) continue;

                    if (objective.Type == VisitorQuestType.Exercise)
                    {
                        // An Exercise objective fixes the exercise, so the only choice left is the
                        // most upgraded usable equipment.
                        var equipmentResult = equipmentArray.Where(e => e.roomName == roomType && e.isUsable && e.estateType.trainerLevelRequirement <= Trainer.level && objective.CanUseEquipment(e.estateType))
                            .OrderByDescending(e => e.upgradeLevel)
                            .FirstOrDefault();

                        if (equipmentResult != null)
                        {
                            exercise = objective.Exercise;
                            return equipmentResult;
                        }
                    } else if (objective.Type == VisitorQuestType.Stats)
                    {
                        // A Stats objective prefers the highest upgrade level, and among those the
                        // estate type with the highest stat for the objective's exercise type. For
                        // example, two level-2 machines with stats 5 and 8 resolve to the one with
                        // 8.
                        var equipmentResult = equipmentArray.Where(e => e.roomName == roomType && e.isUsable && e.estateType.trainerLevelRequirement <= Trainer.level && objective.CanUseEquipment(e.estateType))
                            .OrderByDescending(e => e.upgradeLevel)
                            .ThenByDescending(e => e.estateType.stats.Get(objective.ExerciseType))
                            .FirstOrDefault();

                        if (equipmentResult != null)
                        {
                            // The exercise on the chosen equipment that raises the objective's
                            // stat the most.
                            exercise = equipmentResult.estateType.exercises.OrderByDescending(e => e.stats.Get(objective.ExerciseType)).First();
                            return equipmentResult;
                        }
                    }
                }
            }

            exercise = null;
            return null;
        }

        /// <summary>
        /// Same as the visitor check, plus the trainer's level requirement; both overloads read
        /// Trainer.level, so they expect a trainer to be assigned.
        /// </summary>
        public override bool CanUseEquipment(Equipment equipment, int tier)
        {
            return 
                equipment.meetsLevelRequirement &&
                equipment.estateType.trainerLevelRequirement <= Trainer.level &&
                visitorQuest != null && 
                !visitorQuest.Completed  && 
                visitorQuest.CanUseEquipment(equipment.estateType, tier);
        }
        
        public override bool CanUseEquipment(Equipment equipment)
        {
            return 
                equipment.meetsLevelRequirement &&
                equipment.estateType.trainerLevelRequirement <= Trainer.level &&
                visitorQuest != null && 
                !visitorQuest.Completed  && 
                visitorQuest.CanUseEquipment(equipment.estateType);
        }
        
        private void Unassign()
        {
            var personTrainer = Trainer;
            if (personTrainer != null)
            {
                personTrainer.UnassignClient(this);
                // Clearing the cache makes the next Trainer read rescan the persons.
                _cachedTrainer = null;
            }
        }

        private float GetTrainerCoinsBonus()
        {
            var personTrainer = Trainer;
            if (personTrainer != null)
            {
                // coinsBonus is treated as a percentage, so 25 becomes 0.25; with no trainer the
                // bonus is 0.
                return personTrainer.coinsBonus * 0.01f;
            }

            return 0.0f;
        }

        #endregion
        
        #region private variables

        /// <summary>
        /// Filled by the Trainer getter and cleared only by Unassign.
        /// </summary>
        private PersonTrainer _cachedTrainer;
        #endregion
    }
}
