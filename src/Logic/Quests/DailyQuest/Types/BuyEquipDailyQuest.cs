/*
 * Defines a daily quest that completes a step whenever equipment of the quest data's equipment
 * type is bought. Its hint opens the shop on that item.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.View.UI;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    public class BuyEquipDailyQuest : EquipmentBasedDailyQuest
    {
        public BuyEquipDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        [Inject]
        public EquipDecorBought EquipDecorBought { get; set; }

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        public override DailyQuestType DailyQuestType => DailyQuestType.BuyEquip;

        public override string Title => Loc.Get("daiyleQuestbuyEquip", Loc.Get(data.equipment.locNameId));

        public override void Subscribe()
        {
            EquipDecorBought.AddListener(OnEquipBought);
        }

        /// <summary>
        /// Matches by estate type id, so any purchase of that equipment type counts, not one
        /// particular instance.
        /// </summary>
        private void OnEquipBought(Equipment equipment)
        {
            if (equipment.estateType.id == data.equipment.id)
            {
                CompleteStep();
            }
        }

        /// <summary>
        /// The null-conditional call makes unsubscribing harmless when the signal was never
        /// injected.
        /// </summary>
        public override void Unsubscribe()
        {
            EquipDecorBought?.RemoveListener(OnEquipBought);
        }

        /// <summary>
        /// Asks for the shop window on the equipment category with this quest's equipment shown,
        /// and always reports Ok.
        /// </summary>
        public override QuestHintResult PerformHint()
        {
            WindowWithOptionsRequest.Dispatch(new XShop(), new ShopWindowOptions {Category = ShopItemType.Equipment, ShowEstateType = data.equipment});
            return QuestHintResult.Ok;
        }
    }
}
