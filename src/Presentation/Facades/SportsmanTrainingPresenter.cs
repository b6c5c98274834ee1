/*
 * Runs the training window for a selected piece of idle sport equipment and starts the chosen
 * exercise, resolving shortages on the way. Selecting such equipment stores it, fills the view
 * with that equipment's exercises and shows the view. Hiding the view deselects the equipment
 * unless a shop detour has set skipDeselectOnViewHide. While the view is visible, sportsman type
 * changes and new sportsmen trigger a refresh. Choosing an exercise trains at once when resources
 * allow. Otherwise it offers to buy missing sportsmen and retries once they have entered, or
 * offers one missing resource for bucks or through the shop, after which the window reopens only
 * if no other window is up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Facades;
using System.Linq;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.SportTable;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Presentation.Facades {
    [DisallowMultipleComponent, AddComponentMenu("Kingdom/Presentation/Facades/Presentation Sportsman Training")]
    public class SportsmanTrainingPresenter : BasePresenter<SportsmanTrainingPresenter, SportsmanTrainingLogic> {
        #region Injected Dependencies

        [Inject]
        public LogicSportAgency LogicSportAgency { get; set; }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public LogicSportsmen LogicSportsmen { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        #endregion

        #region Properties
        
        /// <summary>
        /// Fetched from gui on every read, not stored.
        /// </summary>
        private SportsmanTrainingView view {
            get { return gui.sportsmanTrainingView; }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Set only when sport equipment is selected and kept after the view hides, so the
        /// return-from-shop and go-back paths can reselect it.
        /// </summary>
        private IEquipmentInfo selectedEquipment = null;
        /// <summary>
        /// The index passed by the view's exercise selection refers to this list, so it must be
        /// rebuilt by UpdateView whenever the view is filled.
        /// </summary>
        private List<SportExercise> currentExercises = null;
        /// <summary>
        /// Set while the player detours to the shop, so hiding the training view keeps the
        /// equipment selected. It is cleared on the next show.
        /// </summary>
        private bool skipDeselectOnViewHide = false;

        #endregion

        #region Interaction

        protected override void Awake() {
            base.Awake();

            equipmentInteractionProvider.onEquipmentSelected += OnEquipmentSelected;
            equipmentInteractionProvider.onEquipmentDeselected += OnEquipmentDeselected;
            
            // Deselection runs first, then the event handlers are removed, so no refresh happens
            // while the view is hidden.
            view.OnHide_Callback += () => {
                OnViewHided();
                SportsmanTypeChangedEvent.Event -= OnSportsmanTypeChangedEvent;
                CharacterBirthEvent.Event -= OnCharacterBirthEvent;
            };

            view.onExerciseSelected += OnExerciseSelected;

            // Subscribing on show and unsubscribing on hide keeps at most one subscription per
            // visible period.
            view.OnShow_Callback += () => {
                SportsmanTypeChangedEvent.Event += OnSportsmanTypeChangedEvent;
                CharacterBirthEvent.Event += OnCharacterBirthEvent;
                UpdateView();
                // Cleared after the refresh, so a shop detour only spares the hide that came right
                // before this show.
                skipDeselectOnViewHide = false;
            };
        }

        private void OnCharacterBirthEvent(Person person, bool restored, CharacterDestination destination) {
            // Restored characters are loading back in and are skipped. Only newly born sportsmen
            // change the available counts.
            if (person is PersonSportsman && !restored) {
                UpdateView();
            }
        }

        private IEnumerator WhenEntered(SportsmanType type, System.Action action) {
            // WaitUntil checks the condition each frame until no sportsman of this type is still
            // Entering, then runs the action once.
            yield return new WaitUntil(() => LogicSportsmen.GetSportsmanCount(type, null, PersonState.Entering) == 0);
            action();
        }

        private void OnSportsmanTypeChangedEvent(PersonSportsman personSportsman, SportsmanType sportsmanType) {
            UpdateView();
        }

        private void OnExerciseSelected(int exerciseindex) {
            if (currentExercises == null || selectedEquipment == null) {
                Debug.LogWarningFormat("OnExerciseSelected: currentExercises: {0}, selectedEquipment: {1}", currentExercises != null, selectedEquipment != null);
                return;
            }

            // The view supplies an index into the list it was filled from.
            var exercise = currentExercises[exerciseindex];

            bool free = logic.HasResourcesForExercise(exercise);
            if (free) {
                UpdateView();
                // The window closes only if Train reports success. On failure it stays open with
                // refreshed data.
                if (logic.Train(exercise, selectedEquipment.id, characterInteractionProvider.selectedCharacterId))
                    view.Hide();
                return;
            }

            // Entering sportsmen are counted as available, so sportsmen already bought and on
            // their way do not trigger a second purchase.
            int availableSportsmenCount = LogicSportsmen.GetSportsmanCount(exercise.trainFrom, null, PersonState.Entering, PersonState.Idle, PersonState.ExerciseComplete);
            if (availableSportsmenCount == 0) {
                // The first callback buys with QuickPurchaseSportsmen. The second reports the
                // shortfall as a not-enough-money event.
                EvaluateSportsmenPurchase(exercise.trainFrom, 
                    sportsmenCost => {
                        if (logic.QuickPurchaseSportsmen(sportsmenCost, exercise)) {
                            // Retried once the bought sportsmen have come in: one still entering
                            // refuses the equipment.
                            StartCoroutine(WhenEntered(exercise.trainFrom, () => {
                                UpdateView();
                                OnExerciseSelected(exerciseindex);
                            }));
                        }
                    }, 
                    sportsmenCost => { PlayerProfile.SendNotEnoughMoneyEvent(sportsmenCost.ToItemPrice(), true); }, null);
                return;
            }
            
            // Reached only when suitable sportsmen exist but training is still not possible. An
            // empty storage for the needed resource opens a dialog priced for exactly one unit.
            int storageResourcesCount = Storage.GetResourcesCount(exercise.needResource);
            if (storageResourcesCount == 0) {
                var confirmWithBucks = gui.confirmWithBucks;
                var cost = new Cost() {type = Cost.CostType.ResourcesOnly};
                cost.AddResource(exercise.needResource, 1);
                confirmWithBucks.OnNeedResources(cost.ToItemPrice(), Storage.GetExtraBucksPrice(cost.ToItemPrice(), null, true).value);
                confirmWithBucks.OnOpenShop = () => {
                    // Set before the shop opens, so this view's hide keeps the selection for the
                    // return trip.
                    skipDeselectOnViewHide = true;
                    WindowWithOptionsRequest.Dispatch(new XShop(),new ShopWindowOptions
                    {
                        ShowResource = exercise.needResource
                    });
                    gui.xshop.OnHideHandler.AddListener(ReturnToTrainingAfterShopUltimateHide);
                };
                confirmWithBucks.OnConfirm = () => {
                    // After paying, one unit is granted and the whole selection is run again, so
                    // every check repeats with the resource now in storage.
                    if (PlayerProfile.SpendMoney(cost.ToItemPrice(), new MoneyInfo("SportClub", "Training"), true)) {
                        Rewarder.GiveReward(new ResourcesReward(exercise.needResource, 1, new MoneyInfo("SportClub", exercise.needResource.ToString())));
                        OnExerciseSelected(exerciseindex);
                    }
                };
            }
        }

        private void ReturnToTrainingAfterAgencyHide() {
            // The handler removes itself, so it runs once per hide.
            gui.sportsmenAgency.OnHideHandler.RemoveListener(ReturnToTrainingAfterAgencyHide);
            DelayedInvoke(() => {
                // The delay lets the closing window finish. The training view reopens only when no
                // other window has taken over.
                if (gui.windows.GetCurrentType().IsNot<NoWindow>())
                    return;
                if (selectedEquipment != null) {
                    equipmentInteractionProvider.SelectEquipmentRequest(selectedEquipment.id, false);
                    view.Show();
                }
            });
        }

        /// <summary>
        /// The equipment is reselected before the base behaviour runs, so it is selected again when
        /// the view comes back.
        /// </summary>
        protected override void GoBackToMyView() {
            if (selectedEquipment != null)
                equipmentInteractionProvider.SelectEquipmentRequest(selectedEquipment.id, false);
            base.GoBackToMyView();
        }

        protected override UIBaseView GetView() {
            return view;
        }

        private void ReturnToTrainingAfterShopUltimateHide() {
            // Mirrors the agency return path, for the shop window.
            gui.xshop.OnHideHandler.RemoveListener(ReturnToTrainingAfterShopUltimateHide);
            DelayedInvoke(() => {
                if (gui.windows.GetCurrentType().IsNot<NoWindow>())
                    return;
                if (selectedEquipment != null) {
                    equipmentInteractionProvider.SelectEquipmentRequest(selectedEquipment.id, false);
                    view.Show();
                }
            });
        }

        private void OnViewHided() {
            // Skipped during a shop detour so the selection survives until the player returns.
            if (selectedEquipment != null && !skipDeselectOnViewHide) {
                equipmentInteractionProvider.DeselectEquipmentIfSelectedRequest(selectedEquipment.id);
            }
        }

        private void OnEquipmentSelected(int id, IEquipmentInfo equipmentInfo) {
            // Only idle sport equipment opens the window. Other selections leave the previous
            // selectedEquipment unchanged.
            if (equipmentInfo.estateType.itemType == EstateType.Subtype.Sport && equipmentInfo.state == EquipmentState.Idle) {
                selectedEquipment = equipmentInfo;
                UpdateView();
                view.Show();
            }
        }

        private void OnEquipmentDeselected(int id) {
            // A deselection that arrives while the view is inactive is ignored.
            if (!view.isActiveAndEnabled) {
                return;
            }
            view.Hide();
        }

        private void UpdateView() {
            if (selectedEquipment != null) {
                // When no exercises exist for this equipment type, the view keeps its previous
                // contents. The header falls back to "Unnamed" when the equipment has no config
                // entry.
                currentExercises = logic.GetExercisesForEquip(selectedEquipment.estateType.id);
                if (currentExercises != null) {
                    SportEquipConfig equipment = selectedEquipment != null
                        ? DataTables.instance.sportEquipment.FirstOrDefault(e => e.Id == selectedEquipment.estateType.id)
                        : null;
                    var viewData = new SportTrainingViewData(currentExercises, Storage, LogicSportsmen, LogicSportAgency) {
                        headerText = equipment != null ? Loc.Get(equipment.RoomLocId) : "Unnamed"
                    };
                    view.FillExercisesFields(viewData);
                }
            }
            else {
                currentExercises = null;
            }
        }

        #endregion
    }
}
