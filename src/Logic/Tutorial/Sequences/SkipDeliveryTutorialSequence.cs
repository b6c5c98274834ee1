/*
 * Makes the skip-delivery tutorial needed while a newly created piece of equipment with estate
 * type id 3 exists. Init subscribes to the static equipment birth and death events. On a
 * non-restored birth of that type, the handler gives the item custom skip settings, stores it, and
 * asks LogicTutorial to start the needed sequences. A death event with the stored id clears the
 * field, and the subscriptions are dropped when the game mode context is removed.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Estate.Events;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;

namespace GalraLio.MyGym.Logic.Tutorial.Sequences
{
    public class SkipDeliveryTutorialSequence : TutorialSequence
    {
        [Inject]
        public LogicTutorial Logic { get; set; }

        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }
        
        [Inject]
        public GameModeContextRemoved GameModeContextRemoved { get; set; }

        /// <summary>
        /// The equipment this tutorial targets; while it is null, IsNeeded is false.
        /// </summary>
        private Equipment equipment;

        public override bool IsNeeded => equipment != null;

        public override string Id => "TutorSkipLegExtension";

        public override bool Init()
        {
            // Nothing is hooked when the base Init refuses, so no cleanup listener is needed in
            // that case.
            if (!base.Init()) return false;
            
            StaticEvent<EquipmentBirthEvent.Delegate, Equipment, bool>.Event += OnEquipmentBirth;
            StaticEvent<EquipmentDeathEvent.Delegate, int>.Event += OnEquipmentDeath;

            GameModeContextRemoved.AddListener(CleanUp);
            
            return true;
        }

        private void CleanUp()
        {
            GameModeContextRemoved?.RemoveListener(CleanUp);
            StaticEvent<EquipmentBirthEvent.Delegate, Equipment, bool>.Event -= OnEquipmentBirth;
            StaticEvent<EquipmentDeathEvent.Delegate, int>.Event -= OnEquipmentDeath;
        }

        private void OnEquipmentBirth(Equipment equipment, bool restored)
        {
            if (restored || equipment.estateType.id != 3) return;

            var assemblySettings = EquipmentManager.AssemblySkipSettings;
            // Keeps the free-skip threshold and ratio from the assembly settings but turns off
            // advertisement skips and sets a cost of 0.5 per minute for this item.
            equipment.SkipSettings = new CustomSkipSettings()
            {
                FreeSkipThreshold = assemblySettings.FreeSkipThreshold,
                SkipRatio = assemblySettings.SkipRatio,
                AdvertisementSkipThreshold = 0f,
                AllowSkipForAdvertisement = false,
                SkipCostPerMinute = 0.5f
            };

            this.equipment = equipment;
            Logic.StartNeededSequences();
        }
        
        private void OnEquipmentDeath(int id)
        {
            if (equipment != null && equipment.id == id) equipment = null;
        }
    }
}
