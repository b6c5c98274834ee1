/*
 * Manages the gym's trainers. It derives the trainer list from the person manager, prices and
 * gates hiring through the trainer-unlock table and the player's level, and routes a selected
 * visitor into a trainer's free slot. Hiring takes two steps: HireTrainer disables saves, spends
 * money and starts the "NewTrainer" cut scene, and OnHireCutSceneStopped later creates the trainer
 * and re-enables saves. Assigning also takes two steps: RememberSelectedVisitor stores the
 * selected visitor in VisitorToAssign, and AssignVisitorToTrainer consumes it. Experience updates
 * for trainers are forwarded to the presenter while the subscription made in PreStart is active,
 * and CleanUp removes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Scenarios;

namespace GalraLio.MyGym.Logic.Trainers.Facade
{
    public class LogicTrainers : GalraLio.MyGym.Logic.FacadesBase.LogicComponent<GalraLio.MyGym.Presentation.Facades.PresentationTrainers, LogicTrainers>
    {
        [Inject]
        public GalraLio.MyGym.Logic.Shop.Facade.ShoppingProvider ShoppingProvider { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Tutorial.LogicTutorial LogicTutorial { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Estate.IEquipmentManager EquipmentManager { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Persons.IPersonManager PersonManager { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.PlayerProfile.IPlayerProfileManager PlayerProfile { get; set; }
        [Inject]
        public GalraLio.MyGym.Core.Strange.Signals.ChangeSaveBehaviour ChangeSaveBehaviour { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Scenarios.CutScenes.CutScenesDirector CutScenesDirector { get; set; }

        /// <summary>
        /// Set by RememberSelectedVisitor and kept until AssignVisitorToTrainer succeeds. When it
        /// is null, no assignment is pending, and GoingToAssign reports that.
        /// </summary>
        public GalraLio.MyGym.Logic.Persons.PersonVisitor VisitorToAssign { get; private set; }

        /// <summary>
        /// Holds the cut scene started by the last successful hire, so that the stop handler can
        /// unsubscribe from the same instance.
        /// </summary>
        private GalraLio.MyGym.Logic.Tutorial.CutScenes.CutScene hireCutScene;

        /// <summary>
        /// The query is rebuilt and re-run on each access and on each Count, Any or ToArray call.
        /// Ordering by spawnTime puts trainers in hire order, which makes the indexes used by
        /// AssignVisitorToTrainer and CurrentTrainersUnlock line up with that order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<GalraLio.MyGym.Logic.Persons.PersonTrainer> Trainers => (from person in PersonManager.persons.Values where person is GalraLio.MyGym.Logic.Persons.PersonTrainer orderby person.spawnTime select person as GalraLio.MyGym.Logic.Persons.PersonTrainer);
        public bool GoingToAssign => VisitorToAssign != null;
        public bool CanAssignSomeone => Trainers.Any(trainer => trainer.hasFreeSlot);
        /// <summary>
        /// There is one unlock row per hireable trainer, so the table length is the cap.
        /// </summary>
        public int MaxTrainersCount => DataTables.instance.trainerUnlocks.Length;
        /// <summary>
        /// Returns the level of the first row, in table order, whose level is above the player's
        /// level, or -1 if there is none. For example, with rows at 3, 8 and 15 and a player at
        /// level 8, it returns 15.
        /// </summary>
        public int NextLevelHire {
            get
            {
                var unlockTable = DataTables.instance.trainerUnlocks;
                foreach (var unlock in unlockTable)
                {
                    if (unlock.level > PlayerProfile.level)
                        return unlock.level;
                }
                return -1;
            }
        }
        /// <summary>
        /// The price of the next hire comes from the unlock row for the current trainer count. Once
        /// every row is used, it logs an error and falls back to 100 coins at level 0.
        /// </summary>
        public GalraLio.MyGym.Data.Cost HireCost
        {
            get
            {
                var unlock = CurrentTrainersUnlock();
                if (unlock != null)
                {
                    return new GalraLio.MyGym.Data.Cost(unlock.price_type, unlock.hirePrice, unlock.level);
                }

                Debug.LogError("LogicTrainers::HirePrice unlock == NULL");
                return new GalraLio.MyGym.Data.Cost(GalraLio.MyGym.Data.Cost.CostType.CoinsOnly, 100, 0);
            }
        }
        /// <summary>
        /// The first unlock row's level gates the whole feature; IsLocked and CanUseMyFeature
        /// compare the player's level against it.
        /// </summary>
        public int UnlockLevel => DataTables.instance.trainerUnlocks[0].level;
        public bool IsLocked => PlayerProfile.level < UnlockLevel;
        public System.Collections.Generic.ICollection<GalraLio.MyGym.Logic.Estate.Equipment> Equipments => EquipmentManager.equipment.Values;

        public CanUseFeatureResult CanUseMyFeature =>
            (PlayerProfile.level >= DataTables.instance.trainerUnlocks[0].level) ?
            new CanUseFeatureResult(CanUseFeatureResult.ResultType.CanUse) :
            new CanUseFeatureResult(CanUseFeatureResult.ResultType.LockedNeededLevel);

        /// <summary>
        /// Paired with CleanUp, which removes the same handler.
        /// </summary>
        protected override void PreStart()
        {
            GalraLio.MyGym.Logic.Persons.Events.CharacterExperienceUpdatedEvent.Event += OnCharacterExperienceUpdated;
        }

        protected override void CleanUp()
        {
            GalraLio.MyGym.Logic.Persons.Events.CharacterExperienceUpdatedEvent.Event -= OnCharacterExperienceUpdated;
        }

        public bool CanBuyEstateType(GalraLio.MyGym.Data.Estate.EstateType estateType)
        {
            return IsEquipmentAvailableToBuy(estateType);
        }

        public GalraLio.MyGym.Logic.Shop.Items.EquipShopItem GetEquipShopItem(GalraLio.MyGym.Data.Estate.EstateType estateType)
        {
            return ShoppingProvider.DefaultShop.GetItems<GalraLio.MyGym.Logic.Shop.Items.EquipShopItem>()
                .FirstOrDefault(item => item.Estate.id == estateType.id);
        }

        /// <summary>
        /// An estate counts as buyable only when the default shop lists it (matched by id) and its
        /// lock is not locked. If the shop has no such item, the result is false.
        /// </summary>
        public bool IsEquipmentAvailableToBuy(GalraLio.MyGym.Data.Estate.EstateType equip)
        {
            var equipItem = ShoppingProvider.DefaultShop.GetItems<GalraLio.MyGym.Logic.Shop.Items.EquipShopItem>()
                .FirstOrDefault(item => item.Estate.id == equip.id);

            return equipItem != null && !equipItem.GetLock().IsLocked;
        }

        /// <summary>
        /// Returns true once payment succeeds and the cut scene starts, even though the trainer
        /// does not yet exist in PersonManager. Hiring is refused while the debug trainer switch is
        /// on, while any tutorial runs, or while tutorial starts are force-blocked.
        /// </summary>
        public bool HireTrainer()
        {
            if (!DebugHacks.disableTrainers && !LogicTutorial.IsAnyTutorialRunning && !LogicTutorial.ForceBlockTutorialsStart)
            {
                // Saves are turned off before money is spent, so a save can't land between the
                // purchase and the "NewTrainer" cut scene; they are turned back on here if the
                // payment fails, otherwise when the cut scene stops.
                ChangeSaveBehaviour.Dispatch(GalraLio.MyGym.Logic.Serialization.SaveBehaviour.SaveDisabled, GalraLio.MyGym.Logic.Core.Saves.SaveBlockingContext.TrainerSequence);
                // Snapshot used only for the analytics label. With 2 existing trainers, the
                // purchase is tagged "idx 3".
                var trainers = Trainers.ToArray();
                if (PlayerProfile.SpendMoney(HireCost.ToItemPrice(), new GalraLio.MyGym.Core.Analytics.MoneyInfo("HireTrainer", $"idx {trainers.Length + 1}"), false))
                {
                    hireCutScene = CutScenesDirector.Run("NewTrainer");
                    hireCutScene.CutSceneStopped += OnHireCutSceneStopped;
                    return true;
                }
                ChangeSaveBehaviour.Dispatch(GalraLio.MyGym.Logic.Serialization.SaveBehaviour.SaveEnabled, GalraLio.MyGym.Logic.Core.Saves.SaveBlockingContext.TrainerSequence);
            }
            return false;
        }

        /// <summary>
        /// The hire completes when the "NewTrainer" cut scene stops: the trainer comes into the
        /// club and saves are turned back on.
        /// </summary>
        void OnHireCutSceneStopped()
        {
            hireCutScene.CutSceneStopped -= OnHireCutSceneStopped;
            // The new trainer enters the club immediately and, having the latest spawnTime,
            // becomes the last entry of Trainers.
            PersonManager.CreateTrainer(GalraLio.MyGym.Data.Room.RoomType.Club, GalraLio.MyGym.Logic.Persons.Person.EntranceMode.ImmediateEntrance);
            ChangeSaveBehaviour.Dispatch(GalraLio.MyGym.Logic.Serialization.SaveBehaviour.SaveEnabled, GalraLio.MyGym.Logic.Core.Saves.SaveBlockingContext.TrainerSequence);
        }

        /// <summary>
        /// A selection that is not a visitor becomes null through the as-cast, and a negative
        /// selected id clears the pending visitor.
        /// </summary>
        public void RememberSelectedVisitor()
        {
            if (!DebugHacks.disableTrainers)
            {
                if (PersonManager.selectedCharacterId >= 0)
                {
                    VisitorToAssign = PersonManager.persons[PersonManager.selectedCharacterId] as GalraLio.MyGym.Logic.Persons.PersonVisitor;
                }
                else
                {
                    VisitorToAssign = null;
                }
            }
        }

        /// <summary>
        /// trainerIdx is a position in Trainers, which is in spawn order. A success clears
        /// VisitorToAssign, so a repeated call returns null. If the trainer refuses, the visitor is
        /// kept so another trainer can be tried. It returns null when trainers are disabled, no
        /// visitor is pending, the index is too high or the trainer refuses.
        /// </summary>
        public GalraLio.MyGym.Logic.Persons.PersonTrainerClient AssignVisitorToTrainer(int trainerIdx)
        {
            if (!DebugHacks.disableTrainers)
            {
                if (VisitorToAssign == null)
                {
                    Debug.LogError("AssignVisitorToTrainer : visitorToAssign == null");
                    return null;
                }
                var trainers = Trainers.ToArray();
                if (trainerIdx < trainers.Length)
                {
                    var trainer = trainers[trainerIdx];
                    var client = trainer.AssignClient(VisitorToAssign);

                    if (client != null)
                    {
                        VisitorToAssign = null;
                        return client;
                    }
                    else
                    {
                        Debug.LogWarning("AssignVisitorToTrainer : can't assign visitor ");
                    }
                }
                else
                {
                    Debug.LogError("AssignVisitorToTrainer wrong idx " + trainerIdx);
                }
            }
            return null;
        }

        /// <summary>
        /// Scans the shop's equipment items from last to first and returns the first one whose
        /// TrainerLevel is at most level. With items at trainer levels 1, 3 and 5 and level 4, it
        /// skips 5 and returns the level-3 item. With level 0, nothing matches and the first item's
        /// estate is returned.
        /// </summary>
        public GalraLio.MyGym.Data.Estate.EstateType GetBestEquipmentForTrainerLevel(int level)
        {
            var items = ShoppingProvider.DefaultShop.GetItems<GalraLio.MyGym.Logic.Shop.Items.EquipShopItem>();

            for (int i = items.Count - 1; i >= 0; i--)
            {
                var item = items[i];
                if (item.TrainerLevel <= level)
                { return item.Estate; }
            }

            return items.First().Estate;
        }

        /// <summary>
        /// Returns null when the selected id is not among the persons or the selected person is not
        /// a trainer.
        /// </summary>
        public GalraLio.MyGym.Logic.Persons.PersonTrainer SelectedTrainer()
        {
            if (PersonManager.persons.ContainsKey(PersonManager.selectedCharacterId))
            {
                var person = PersonManager.persons[PersonManager.selectedCharacterId];
                if (person is GalraLio.MyGym.Logic.Persons.PersonTrainer)
                {
                    return person as GalraLio.MyGym.Logic.Persons.PersonTrainer;
                }
            }
            return null;
        }

        public bool IsTrainerClient(int id)
        {
            return Trainers.Any(trainer => trainer.IsTrainingClient(id));
        }

        public GalraLio.MyGym.Data.Person.PersonAppearance GetTrainerAppearance(int trainerIdx)
        {
            return PersonManager.GetTrainerAppearance(trainerIdx);
        }

        /// <summary>
        /// True if at least one trainer at or above the given level still has a free slot.
        /// </summary>
        public bool IsAvailableWithSkill(int level)
        {
            return Trainers.Any(trainer => trainer.level >= level && trainer.hasFreeSlot);
        }

        /// <summary>
        /// Indexes the unlock table by the number of existing trainers, so with 2 trainers, row 2
        /// describes the third hire. It returns null once the count reaches the table length, which
        /// HireCost treats as an error.
        /// </summary>
        GalraLio.MyGym.Data.Person.TrainerUnlock CurrentTrainersUnlock()
        {
            var count = Trainers.Count();
            var arr = DataTables.instance.trainerUnlocks;
            return count >= arr.Length ? null : arr[count];
        }

        /// <summary>
        /// Experience changes of non-trainer persons are ignored.
        /// </summary>
        void OnCharacterExperienceUpdated(GalraLio.MyGym.Logic.Persons.Person person, int xp)
        {
            var trainer = person as GalraLio.MyGym.Logic.Persons.PersonTrainer;
            if (trainer != null)
            {
                presenter.OnXpUpdate(trainer, xp);
            }
        }
    }
}
