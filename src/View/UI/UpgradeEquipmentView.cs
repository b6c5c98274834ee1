using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.HUD.ExerciseSelector;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Upgrading a piece of equipment: its picture, name and stars, what the next level costs and
    /// the platinum the player has. The upgrade button, offered only when an upgrade is available,
    /// closes the window and raises upgradeButtonHandler with the equipment's id.
    /// </summary>
    public class UpgradeEquipmentView : UIBaseView
    {
        [SerializeField] protected Image iconImage;
        [SerializeField] protected Transform previewRoot;
        [SerializeField] protected Text nameText;
        [SerializeField] protected StarsIcon stars;
        [SerializeField] protected GameObject availablePart;
        [SerializeField] protected GameObject lockedPart;
        [SerializeField] protected GameObject fullPart;
        [SerializeField] protected Text levelRequiredText;
        [SerializeField] protected Text coinsPriceText;
        [SerializeField] protected Text platinumPriceText;
        [SerializeField] protected Text platinumText;
        [SerializeField] protected Button upgradeButton;

        private int equipmentId;

        public event Action<int> upgradeButtonHandler;

        public override WindowType Type => new UpgradeEquipment();

        protected override void Awake()
        {
            base.Awake();
            upgradeButton.onClick.AddListener(() =>
            {
                Hide();
                upgradeButtonHandler?.Invoke(equipmentId);
            });
        }

        /// <summary>
        /// preview, when given, is a 3D model shown instead of the icon. next is null at the last
        /// level.
        /// </summary>
        public void Show(int equipmentId, GameObject preview, Sprite icon, string equipmentName, UpgradeAvailabilityState state,
            int level, int platinum, EquipmentUpgradeInfo current, EquipmentUpgradeInfo next)
        {
            this.equipmentId = equipmentId;

            iconImage.gameObject.SetActive(preview == null);
            iconImage.sprite = icon;
            foreach (Transform child in previewRoot)
                Destroy(child.gameObject);
            if (preview != null)
                Instantiate(preview, previewRoot, false);

            nameText.text = equipmentName;
            stars.level = level;
            platinumText.text = platinum.ToString();

            availablePart.SetActive(state == UpgradeAvailabilityState.EquipmentAvailable);
            lockedPart.SetActive(state == UpgradeAvailabilityState.EquipmentLocked || state == UpgradeAvailabilityState.FeatureAvailable);
            fullPart.SetActive(state == UpgradeAvailabilityState.EquipmentFull);
            upgradeButton.interactable = state == UpgradeAvailabilityState.EquipmentAvailable && next != null;

            if (next != null)
            {
                levelRequiredText.text = Loc.Get("upgradeEquipmentLevelRequired", next.unlockLevel);
                coinsPriceText.text = next.coins.ToString();
                platinumPriceText.text = next.platinum.ToString();
            }

            Show();
        }
    }
}
