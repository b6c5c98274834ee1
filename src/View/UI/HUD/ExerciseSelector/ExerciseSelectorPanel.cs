/*
 * Fills and wires the sliding panel that lists up to three exercises for a workstation, plus its
 * upgrade button. UpdateIcons shows one slot per exercise of the given estate type and hides the
 * rest, and UpdateIcon fills each shown slot's sprite, duration and top two stats. SetActiveMode
 * switches all slots between clickable and blocked. In blocked mode a slot shows its hide button,
 * and clicking it reveals the select-client message, which UpdateIcons and SetActiveMode hide
 * again.
 */
using System;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.CustomAssets.Lists;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Upgrades;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.ExerciseSelector
{    
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/UI/HUD/Exercise Selector/Exercise Selector Panel")]
    public class ExerciseSelectorPanel : SlidingPanel
    {
        public string txtWorkstationName { set { genericView.SetText("WorkstationName", value); } }
        public string txtSelectClientMessage { set { genericView.SetText("SelectClientMessage", value); } }
        public bool activeSelectClientMessage { set { genericView.SetActive("SelectClientMessage", value); } }
        
        public ExerciseSelectorIcon exercise1 { get { return genericView.GetComponent<ExerciseSelectorIcon>("Exercise1"); } }
        public ExerciseSelectorIcon exercise2 { get { return genericView.GetComponent<ExerciseSelectorIcon>("Exercise2"); } }
        public ExerciseSelectorIcon exercise3 { get { return genericView.GetComponent<ExerciseSelectorIcon>("Exercise3"); } }
        public UpgradeEquipmentIcon upgrade { get { return genericView.GetComponent<UpgradeEquipmentIcon>("UpgradeButton"); } }

        /// <summary>
        /// Each event keeps a single callback: adding replaces the button's callback, and removing
        /// clears it whatever handler is passed.
        /// </summary>
        public event Action exercise1SelectHandler { add { exercise1.itemButton.SetButtonCallback(value); } remove { exercise1.itemButton.ResetButtonCallback(); } }
        public event Action exercise2SelectHandler { add { exercise2.itemButton.SetButtonCallback(value); } remove { exercise2.itemButton.ResetButtonCallback(); } }
        public event Action exercise3SelectHandler { add { exercise3.itemButton.SetButtonCallback(value); } remove { exercise3.itemButton.ResetButtonCallback(); } }
        public event Action upgradeButtonHandler { add { upgrade.itemButton.SetButtonCallback(value); } remove { upgrade.itemButton.ResetButtonCallback(); } }
        
        /// <summary>
        /// Indices 0 to 2 map to the three slots; any other index yields null.
        /// </summary>
        public ExerciseSelectorIcon this[int index] { get { return GetExerciseSelectorIcon(index); } }

        /// <summary>
        /// Null when the global sprite list is missing, in which case slot sprites keep whatever
        /// they showed before.
        /// </summary>
        Sprite[] exerciseSprites { get { return GUICollections.instance.exerciseSpritesList != null ? GUICollections.instance.exerciseSpritesList.array : null; } }

        private void Awake()
        {
        }

        protected new void Start()
        {
            base.Start();
            
            // The hide buttons are wired once at start, and all three share one handler.
            exercise1.itemHideButton.SetButtonCallback(OnHideButtonClick);
            exercise2.itemHideButton.SetButtonCallback(OnHideButtonClick);
            exercise3.itemHideButton.SetButtonCallback(OnHideButtonClick);
        }
        
        public ExerciseSelectorIcon GetExerciseSelectorIcon(int idx)
        {
            switch (idx)
            {
                case 0: return exercise1;
                case 1: return exercise2;
                case 2: return exercise3;
                default: return null;
            }
        }

        public void UpdateIcons(EstateType estateType)
        {
            activeSelectClientMessage = false;
            txtWorkstationName = Loc.Get(estateType.locNameId);
            
            ExerciseSelectorIcon icon;
            // The loop ends at the first null slot, so it visits exactly the three slots that
            // GetExerciseSelectorIcon maps.
            for (var idx = 0; (icon = GetExerciseSelectorIcon(idx)) != null; ++idx)
            {
                // A slot is shown only if the estate type has a non-null exercise at that index.
                // For example, two exercises show slots 0 and 1 and hide slot 2.
                if(idx < estateType.exercises.Length && estateType.exercises[idx] != null) {
                    if(!icon.gameObject.activeSelf)
                        icon.gameObject.SetActive(true);
                    
                    UpdateIcon(icon, estateType, estateType.exercises[idx], exerciseSprites);
                }
                else
                    icon.gameObject.SetActive(false);
            }
        }

        public void SetActiveMode(bool value)
        {
            ExerciseSelectorIcon icon;
            for (var idx = 0; (icon = GetExerciseSelectorIcon(idx)) != null; ++idx)
                icon.activeMode = value;
            
            activeSelectClientMessage = false;
        }

        public void SetUpgradeStates(UpgradeAvailabilityState state, int currentUpgradeLevel, int nextUpgradeProfileLevel)
        {
            upgrade.SetStates(state, currentUpgradeLevel, nextUpgradeProfileLevel);
        }

        static void UpdateIcon(ExerciseSelectorIcon icon, EstateType estateType, Exercise exercise, Sprite[] exerciseSprites)
        {
            var statIcons = GUICollections.instance.textIconsSmallLibrary;

            // The sprite is replaced only for an in-range icon index; otherwise the slot keeps its
            // previous sprite.
            if (exerciseSprites != null && exercise.icon >= 0 && exercise.icon < exerciseSprites.Length)
                icon.spriteExerciseIcon = exerciseSprites[exercise.icon];
            icon.txtDuration = PrintHelper.ToShortTimeString(exercise.duration);

            // Indices 0 and 1 are read without checks, so the sorted stats need at least two
            // entries.
            var stats = exercise.stats.GetSorted();
            
            // The first stat cell is always shown, even when its value is zero.
            var stat1 = icon.statsGrid[0];
            if(!stat1.gameObject.activeSelf)
                stat1.gameObject.SetActive(true);
            stat1.spriteStatIcon = statIcons.GetStatIcon(stats[0].statIndex);
            stat1.txtStatAmount = stats[0].statValue.ToString();
            
            var stat2 = icon.statsGrid[1];
            // The second stat appears only with a positive value; zero or less hides its cell.
            if (stats[1].statValue > 0)
            {
                if(!stat2.gameObject.activeSelf)
                    stat2.gameObject.SetActive(true);
                stat2.spriteStatIcon = statIcons.GetStatIcon(stats[1].statIndex);
                stat2.txtStatAmount = stats[1].statValue.ToString();
            }
            else
            {
                stat2.gameObject.SetActive(false);
            }
        }

        void OnHideButtonClick()
        {
            activeSelectClientMessage = true;
        }
    }
}
