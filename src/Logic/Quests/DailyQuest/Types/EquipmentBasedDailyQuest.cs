/*
 * Abstract base for daily quests tied to one equipment type. It supplies the shopping and
 * resources providers and an icon looked up by the equipment's name id.
 */
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.Visitor;
using Newtonsoft.Json;
using UnityEngine;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Core.Content;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    public abstract class EquipmentBasedDailyQuest : DailyQuest
    {
        protected EquipmentBasedDailyQuest(Data.Quests.DailyQuest.DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }
        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }
       
        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }

        /// <summary>
        /// Reads the injected ResourcesProvider, so it is valid only after injection.
        /// </summary>
        public override Sprite Icon => ResourcesProvider.GetEquipmentIcon(data.equipment.locNameId);
    }
}
