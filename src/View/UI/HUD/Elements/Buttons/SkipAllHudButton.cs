/*
 * Shows the total cost to skip all visitors and, after the player confirms, skips them. The cost
 * is cached: enabling, level-ups, level loads and visitor state changes all clear costValid. The
 * next LateUpdate after a level has loaded then reads the cost again, writes it to the label and
 * shows the button if the cost is not null.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Persons.Facade;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class SkipAllHudButton : HudButton {
        [SerializeField]
        [EditorAssigned]
        protected Text value;

        private Cost cachedCost;
        private bool costValid;
        private bool levelLoaded;

        [Inject]
        public ILogicPersonManager LogicPersonManager { get; set; }

        [Inject]
        public LevelUpSignal LevelUpSignal { get; set; }

        [Inject]
        public LevelLoaded LevelLoaded { get; set; }

        protected override bool CanBeEnabled {
            get {
                // While the cache is valid, the cached cost decides. Otherwise the live cost is
                // queried, so an invalidated cache never gives the answer.
                return costValid ? cachedCost != null : LogicPersonManager.SkipCostForAllVisitors != null;
            }
        }

        protected override void OnClick() {
            if (!CanBeEnabled) {
                return;
            }
            // The confirm window shows the live cost, not the cached one. OnConfirm is set right
            // after, and SkipAll runs only if the player confirms.
            Gui.confirmWnd.OnCustom(LogicPersonManager.SkipCostForAllVisitors.ToItemPrice(), Loc.Get("skipAll"), Loc.Get("skipAllConfirmQuestion"));
            Gui.confirmWnd.OnConfirm = () => {
                LogicPersonManager.SkipAll();
            };
        }
        protected override void Start() {
            base.Start();
            LevelUpSignal.AddListener(OnLevelUpEvent);
            LevelLoaded.AddListener(OnLevelLoadedEvent);
            LogicPersonManager.CharacterStateChangedEvent += OnCharacterStateChangedEvent;
        }
        protected override void OnEnable() {
            costValid = false;
        }

        [UsedImplicitly]
        private void LateUpdate() {
            // Nothing is read until a level has loaded, and after one read costValid stays true
            // until an event clears it again.
            if (!costValid && levelLoaded) {
                cachedCost = LogicPersonManager.SkipCostForAllVisitors;
                costValid = true;
                if (cachedCost != null) {
                    value.text = cachedCost.ToString();
                    // A null cost leaves the button's visibility unchanged here.
                    TryShow(true);
                }
            }
        }
        private void OnLevelUpEvent(int level) {
            costValid = false;
        }
        private void OnLevelLoadedEvent(int obj)
        {
            costValid = false;
            levelLoaded = true;
        }
        private void OnCharacterStateChangedEvent(int id, MyGym.Data.Person.PersonState oldState, MyGym.Data.Person.PersonState newState) {
            costValid = false;
            // A hidden button runs no LateUpdate, so the HUD's next refresh checks it instead.
            if (!gameObject.activeSelf) Hud?.RequestUpdateHUD();
        }
        protected override void OnDestroy() {
            base.OnDestroy();
            LevelUpSignal?.RemoveListener(OnLevelUpEvent);
        }
    }
}
