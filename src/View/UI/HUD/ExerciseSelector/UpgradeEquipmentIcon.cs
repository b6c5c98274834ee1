/*
 * Shows the upgrade button's state for a piece of equipment: which of three indicators is lit, the
 * current upgrade level as stars, and the profile level needed next. SetStates is the single entry
 * point, and it hides the whole icon when upgrades do not apply.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.ExerciseSelector
{    
    [AddComponentMenu("Kingdom/View/UI/HUD/Exercise Selector/Upgrade Equipment Icon")]
    [DisallowMultipleComponent]
    public class UpgradeEquipmentIcon : UIGenericMonoBehaviour
    {
        public UIGenericViewItem itemButton { get { return genericView.GetComponent<UIGenericViewItem>("Button"); } }

        protected bool activeUpgradeAvailable { set { genericView.SetActive("UpgradeAvailable", value); } }
        protected bool activeUpgradeLocked { set { genericView.SetActive("UpgradeLocked", value); } }
        protected bool activeUpgradeFull { set { genericView.SetActive("UpgradeFull", value); } }
        
        protected StarsIcon stars { get { return genericView.GetComponent<StarsIcon>("Stars"); } }
        protected string txtLevelRequired { set { genericView.SetText("LevelRequired", value); } }

        private void Awake()
        {
        }

        public void SetStates(UpgradeAvailabilityState state, int currentUpgradeLevel, int nextUpgradeProfileLevel)
        {
            // NA returns before the other parts are touched, so they keep their last values while
            // hidden.
            if (state == UpgradeAvailabilityState.NA)
            {
                gameObject.SetActive(false);
                return;
            }

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
            
            // Locked covers both EquipmentLocked and FeatureAvailable. A state matching none of
            // the three checks leaves every indicator off.
            activeUpgradeLocked = state == UpgradeAvailabilityState.EquipmentLocked || state == UpgradeAvailabilityState.FeatureAvailable;
            activeUpgradeAvailable = state == UpgradeAvailabilityState.EquipmentAvailable;
            activeUpgradeFull = state == UpgradeAvailabilityState.EquipmentFull;
            
            // Stars and the required level are written for every state except NA, including Full.
            stars.level = currentUpgradeLevel;
            txtLevelRequired = nextUpgradeProfileLevel.ToString();
        }
    }
}
