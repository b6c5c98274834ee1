/*
 * Window opener for the storage window that also shows how full storage is, as a "total/capacity"
 * label and a slider set to the capacity ratio.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class StorageHudButton : HudWindowOpener {
        [Inject]
        public StorageUpdatedSignal StorageUpdatedSignal { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        [SerializeField]
        [EditorAssigned]
        protected Text count;

        [SerializeField]
        [EditorAssigned]
        protected Slider slider;

        public override WindowType Type => new WindowTypes.Storage();

        protected override void Start() {
            base.Start();
            StorageUpdatedSignal.AddListener(OnStorageUpdated);
        }

        /// <summary>
        /// Refreshed on show as well as on each storage signal, so a button shown after a change
        /// still displays the current numbers.
        /// </summary>
        protected override void OnElementShown(bool value) {
            if (value) {
                OnStorageUpdated();
            }
        }

        private void OnStorageUpdated() {
            // For example, 12 stored out of a capacity of 50 reads 12/50.
            count.text = $"{Storage.CountTotal}/{Storage.Capacity}";
            slider.value = Storage.CapacityRatio;
        }
    }
}
