/*
 * Storage label and slider without a button, refreshed on every storage update and once when the
 * game starts.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Storables;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class StorageIndicator : strange.extensions.mediation.impl.View {
        
        [SerializeField]
        [EditorAssigned]
        protected Text count;

        [SerializeField]
        [EditorAssigned]
        protected Slider slider;

        [Inject]
        public StorageUpdatedSignal StorageUpdatedSignal { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        [Inject]
        public GameStarted GameStarted { get; set; }

        [Inject]
        public Game Game { get; set; }

        protected override void Start() {
            base.Start();
            StorageUpdatedSignal.AddListener(OnStorageUpdated);
            GameStarted.AddOnce(OnGameStarted);

            // This first refresh does nothing if the game has not started yet; the one-shot
            // GameStarted listener covers that case.
            OnStorageUpdated();
        }

        /// <summary>
        /// isInitialSave is ignored; only the refresh matters.
        /// </summary>
        private void OnGameStarted(bool isInitialSave) {
            OnStorageUpdated();
        }

        private void OnStorageUpdated() {
            // This guard covers every refresh, so signals that arrive before the game starts leave
            // the label and slider unchanged.
            if(!Game.HasStarted)
                return;
            count.text = $"{Storage.CountTotal}/{Storage.Capacity}";
            slider.value = Storage.CapacityRatio;
        }
    }

}
