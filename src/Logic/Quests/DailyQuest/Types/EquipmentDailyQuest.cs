/*
 * Defines a daily quest that completes a step each time any character finishes an exercise on
 * equipment whose estate type id equals RelatedId. Its hint selects that equipment when the gym
 * has it, and otherwise opens the shop on it.
 */
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Core.Content;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    public class EquipmentDailyQuest : ExerciseBasedDailyQuest
    {
        public EquipmentDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }
        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }
        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }
        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }
        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        [Inject]
        public WindowHideRequest WindowHideRequest { get; set; }

        public override DailyQuestType DailyQuestType => DailyQuestType.Equipment;
        public override string Title => Loc.Get("dailyQuestTypeEquipmentQuestSubTitle", Loc.Get(data.equipment.locNameId));
        public override Sprite Icon => ResourcesProvider.GetEquipmentIcon(data.equipment.locNameId);

        /// <summary>
        /// A null equipment makes the left side null instead of throwing.
        /// </summary>
        protected override void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags)
        {
            if (equipment?.estateType.id == RelatedId)
            {
                CompleteStep();
            }

        }

        /// <summary>
        /// Looks the equipment up by the quest data's id. When it is found, open windows are hidden
        /// and the equipment is selected; otherwise the shop opens on the equipment category with
        /// this item shown. Both paths report Ok.
        /// </summary>
        public override QuestHintResult PerformHint()
        {
            Equipment equipment = EquipmentManager.FindEquipment(data.equipment.id);
            if (equipment != null)
            {
                WindowHideRequest.Dispatch();
                EquipmentManager.SelectEquipmentRequest(equipment.id);
                return QuestHintResult.Ok;
            }
            WindowWithOptionsRequest.Dispatch(new XShop(), new ShopWindowOptions { Category = ShopItemType.Equipment, ShowEstateType = data.equipment });
            return QuestHintResult.Ok;
        }
    }
}
