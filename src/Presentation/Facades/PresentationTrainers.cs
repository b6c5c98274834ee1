/*
 * Connects trainer logic to the trainers list window, the trainer info window, the HUD trainer
 * panel and the overhead icons shown above trainer actors. Awake wires the view callbacks and
 * subscribes to level-up and state-change events. Start builds one hidden portrait per trainer
 * slot and subscribes to selection events, and OnDestroy removes all three event handlers and the
 * window-close handler. UpdateTrainersView fills the list from logic.Trainers and turns the
 * remaining slots into a hire entry, while the info and panel updaters copy a single trainer's
 * data. When a trainer enters the Refused state, a clickable icon leads through
 * TryResolveRefusedState to equipment to focus on or to an offer to buy some, and OnXpUpdate picks
 * between a level-up icon and XP particles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Trainers;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.Trainers;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using GalraLio.MyGym.View.UI.OverheadUI.Data;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.View.UI.HUD.PersonPanel;
using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using TrainerClientType = GalraLio.MyGym.Presentation.Trainer.StateChooseWindow.QuestState.TrainerClientType;

namespace GalraLio.MyGym.Presentation.Facades
{
    public class PresentationTrainers : BasePresenter<PresentationTrainers, LogicTrainers>
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IModalDialog ModalDialog { get; set; }

        // ------------------------------------------------------------------------------
        // PRIVATE

        private TrainersView view;
        private TrainerInfoView viewTrainerInfo;
        /// <summary>
        /// Id of the trainer last shown in the HUD trainer panel, set in UpdateTrainerPanelInfo and
        /// used to refresh that panel's portrait when it is called without a trainer.
        /// </summary>
        private int lastTrainerId;
        /// <summary>
        /// One portrait per trainer slot, indexed like the list items. It is filled in Start, so
        /// UpdateTrainersView and OnWindowClose depend on Start having run.
        /// </summary>
        private CharacterPortrait[] portraits;

        /// <summary>
        /// Icon installed by SetOverheadUILevelUp; clicking it levels the trainer up.
        /// </summary>
        [SerializeField]
        protected SingleActionIcon characterOverheadTrainerLevelUpPrefab;

        /// <summary>
        /// Icon installed by SetOverheadUIXP; it is expected to carry a TrainerParticlesXP
        /// component, which is looked up on it after it is set.
        /// </summary>
        [SerializeField]
        protected SingleActionIcon characterOverheadTrainerXPPrefab;

        /// <summary>
        /// Icon used for the Refused state; its click runs TryResolveRefusedState.
        /// </summary>
        [SerializeField]
        protected SingleActionIcon characterOverheadIconPrefab;

        // ------------------------------------------------------------------------------
        // UNITY CALLS

        protected override void Awake()
        {
            viewTrainerInfo = gui.trainerInfo;

            view = gui.trainers;
            // The list is rebuilt by UpdateTrainersView each time the window shows its content.
            view.OnUpdateContentOnShow_Callback = UpdateTrainersView;

            viewTrainerInfo.ShowTrainer = UpdateTrainerInfoView;
            // Hiding the info window passes null, which makes the panel updater only refresh the
            // portrait of lastTrainerId.
            viewTrainerInfo.OnHide_Callback = () => UpdateTrainerPanelInfo(null);
            gui.windows.OnWindowCloseEvent += OnWindowClose;

            // These two subscriptions are made in Awake and removed in OnDestroy.
            StaticEvent<CharacterLevelUpEvent.Delegate, Person, int>.Event += CharacterLevelUpEvent;
            StaticEvent<CharacterStateChangedEvent.Delegate, Person, PersonState, PersonState>.Event += OnCharacterStateChangedEvent;
        }

        protected override void OnDestroy()
        {
            StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event -= OnSetSelectionEvent;
            StaticEvent<CharacterLevelUpEvent.Delegate, Person, int>.Event -= CharacterLevelUpEvent;
            StaticEvent<CharacterStateChangedEvent.Delegate, Person, PersonState, PersonState>.Event -= OnCharacterStateChangedEvent;

            gui.windows.OnWindowCloseEvent -= OnWindowClose;
        }

        protected override void Start()
        {
            gui.hud.personPanel.visitor.OnAssignTrainer = () => {
                // The selected visitor is remembered in the logic before the list opens, and the
                // list then rebuilds itself through UpdateTrainersView.
                logic.RememberSelectedVisitor();
                view.Show();
            };
            gui.hud.personPanel.trainer.OnOpenTrainersView = view.Show;

            var maxTrainers = logic.MaxTrainersCount;
            // Portraits exist for every slot up to MaxTrainersCount, hired or not; each is fetched
            // by slot index and kept hidden until a list item shows it.
            portraits = new CharacterPortrait[maxTrainers];
            for (var i = 0; i < maxTrainers; i++)
            {
                var appearance = logic.GetTrainerAppearance(i);
                portraits[i] = characterInteractionProvider.GetPortrait(appearance, typeof(IPersonTrainerInfo).Name);
                portraits[i].Hide();
            }

            StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event += OnSetSelectionEvent;
        }

        // ------------------------------------------------------------------------------
        // METHODS

        public void UpdateTrainersView()
        {
            // Every slot up to MaxTrainersCount gets an item. Indices below trainers.Length show a
            // hired trainer, the index equal to trainers.Length shows the hire button, and later
            // indices are hire-mode items with the button off. For example, with a maximum of 4
            // and 2 hired, items 0 and 1 show info, item 2 offers hiring and item 3 is an empty
            // hire slot.
            var trainersAvailable = logic.MaxTrainersCount;

            var trainers = logic.Trainers.ToArray();

            // The list is resized before items is read so the loop can index up to
            // trainersAvailable.
            view.list.UpdateItemsCount(trainersAvailable);
            var items = view.list.items;
            for (var i = 0; i < trainersAvailable; i++)
            {
                var trainerViewItem = items[i];
 
                if (i < trainers.Length)
                {
                    var trainer = trainers[i];

                    trainerViewItem.idx = i;
                    trainerViewItem.mode = TrainersViewItem.ViewMode.Info;
                    trainerViewItem.level = Loc.Get("idLevel") + " " + trainer.level.ToString();
                    trainerViewItem.nameOfPerson = trainer.name;
                    trainerViewItem.expProgress = trainer.expProgress;
                    trainerViewItem.expTxt = trainer.expTxt;
                    trainerViewItem.levelUpOn = trainer.canLevelUp;
                    trainerViewItem.actionLevelUp = trainer.LevelUp;
                    // A trainer who has no free slot but can level up is not marked full, because
                    // the level-up action is offered instead.
                    trainerViewItem.isFull = !trainer.hasFreeSlot && !trainer.canLevelUp; 
                    trainerViewItem.actionShowInfo = UpdateTrainerInfoView;
                        
                    // Assigning is offered only while an assignment is pending and the trainer has
                    // a free slot and no pending level-up. skillTooLow is true exactly when
                    // CanAssignVisitor refuses the visitor.
                    if (logic.GoingToAssign && !trainer.canLevelUp && trainer.hasFreeSlot)
                    {
                        var canAssignVisitor = trainer.CanAssignVisitor(logic.VisitorToAssign);

                        trainerViewItem.canAssign = canAssignVisitor;
                        trainerViewItem.skillTooLow = !canAssignVisitor;

                        if (canAssignVisitor)
                            trainerViewItem.actionAssign = () =>
                            {
                                // The closure reads trainerViewItem.idx at click time. On success
                                // it selects the new client, defers the list refresh with a zero
                                // delay and closes the window.
                                var trainerClient = logic.AssignVisitorToTrainer(trainerViewItem.idx);
                                if (trainerClient != null)
                                {
                                    characterInteractionProvider.SelectCharacter(trainerClient.id);
                                    DelayedInvoke(UpdateTrainersView, 0.0f); 
                                    view.Show(false);
                                }
                            };
                    }
                    else
                    {
                        trainerViewItem.canAssign = false;
                        trainerViewItem.skillTooLow = false;
                    }

                    // Client rows are copied one per trainer client. Iteration counts are copied
                    // only for clients in progress.
                    for (int j = 0; j < trainer.clients.Length; j++)
                    {
                        var clientInfo = trainerViewItem.clients[j];
                        var clientLogic = trainer.clients[j];
                        clientInfo.state = clientLogic.state;    
                        clientInfo.lvlUnlock = clientLogic.lvlUnlock;    
                        if (clientLogic.state == TrainerClientType.InProgress)
                        {
                            clientInfo.iterationsDone = clientLogic.iterationsDone;
                            clientInfo.iterationsGoal = clientLogic.iterationsGoal;
                        }
                    }
                }
                else
                {
                    var hireButton = i == trainers.Length;
                    trainerViewItem.hireBtnOn = hireButton;
                    trainerViewItem.mode = TrainersViewItem.ViewMode.Hire;
                    if (hireButton)
                    {
                        trainerViewItem.hirePrice = logic.HireCost;
                        trainerViewItem.actionHire = () => 
                        { 
                            // The window is hidden only when HireTrainer reports success.
                            if (logic.HireTrainer())
                                view.Hide();
                        };
                    }
                }
                // Each item, hired or not, gets the portrait of its slot index.
                trainerViewItem.portrait = portraits[i];
            }
        }

        /// <summary>
        /// Fills and shows the info window for one trainer; a null trainer is logged and nothing is
        /// shown.
        /// </summary>
        void UpdateTrainerInfoView(IPersonTrainerInfo trainer)
        {
            if (trainer == null)
            {
                Debug.LogError("UpdateTrainerInfoView trainer is NULL");
                return;
            }

            var unlockInfo = trainer.nextUnlock;
            // The name-edit callback is rebound on each show so a finished edit renames the
            // trainer currently displayed.
            viewTrainerInfo.OnNameEditFinishCallback = () => OnNameChanged(trainer as Person);

            var bestWorkstation = logic.GetBestEquipmentForTrainerLevel(trainer.level);

            viewTrainerInfo.Show();
            viewTrainerInfo.nameOfPerson = trainer.name;
            viewTrainerInfo.level = trainer.level;
            viewTrainerInfo.expProgress = trainer.expProgress;
            viewTrainerInfo.expTxt = trainer.expTxt;
            viewTrainerInfo.maxClients = trainer.clientsMax;
            viewTrainerInfo.portrait = characterInteractionProvider.GetPortrait(trainer.id);
            // When no equipment matches the trainer level, the best-workstation text is empty.
            viewTrainerInfo.bestWorkstation = bestWorkstation == null ? string.Empty : Loc.Get(bestWorkstation.locNameId);
            viewTrainerInfo.coinsBonus = trainer.coinsBonus;
            viewTrainerInfo.nextUnlockSprite = unlockInfo.sprite;
            viewTrainerInfo.nextUnlockText = unlockInfo.text;
        }

        /// <summary>
        /// Index overload used by the list items' info action. It reads the current trainers, and
        /// an index outside them shows nothing.
        /// </summary>
        void UpdateTrainerInfoView(int idx)
        {
            var trainers = logic.Trainers.ToArray();

            if (idx >= 0 && idx < trainers.Length)
            {
                var trainer = trainers[idx];
                UpdateTrainerInfoView(trainer);
            }
        }

        void OnSetSelectionEvent(Person person, bool selected, bool focus)
        {
            // Deselection leaves the panel as it is; only a selection updates it.
            if (selected)
            {
                UpdateTrainerPanelInfo(person);
            }
        }

        /// <summary>
        /// Fills the HUD trainer panel from a person. When the person is not a PersonTrainer, only
        /// the portrait of lastTrainerId is refreshed, and only while the panel is active.
        /// </summary>
        void UpdateTrainerPanelInfo(Person person)
        {
            var trainer = person as PersonTrainer;
            // This local view is the HUD panel and hides the list-window field of the same name.
            var view = gui.hud.personPanel.trainer;

            if (trainer == null)
            {
                if (lastTrainerId != PersonData.InvalidId && view.isActiveAndEnabled)
                    view.portrait = characterInteractionProvider.GetPortrait(lastTrainerId);
                return;
            }

            lastTrainerId = trainer.id;

            gui.hud.personPanel.ShowTrainer();
            view.personName = person.name;
            view.portrait = characterInteractionProvider.GetPortrait(person.id);
            view.level = Loc.Get("idLevel") + " " + trainer.level;
            view.expProgress = trainer.expProgress;
            view.expTxt = trainer.expTxt;
            view.levelUpOn = trainer.canLevelUp;
            // The button closures capture this trainer, so they keep acting on it until the panel
            // is filled again.
            view.OnLevelUpClick = () => trainer.LevelUp();
            view.OnInfoClick = () => UpdateTrainerInfoView(trainer);

            for (int j = 0; j < trainer.clients.Length; j++)
            {
                var clientInfo = view.clients[j];
                var clientLogic = trainer.clients[j];
                clientInfo.state = clientLogic.state;
                clientInfo.lvlUnlock = clientLogic.lvlUnlock;
                if (clientLogic.state == TrainerClientType.InProgress)
                {
                    clientInfo.iterationsDone = clientLogic.iterationsDone;
                    clientInfo.iterationsGoal = clientLogic.iterationsGoal;
                }
            }
        }

        /// <summary>
        /// The new name is read from the info window's name field when editing finishes.
        /// </summary>
        void OnNameChanged(Person person)
        {
            var gui = this.gui.trainerInfo;
            person.name = gui.trainerName.text;
        }

        /// <summary>
        /// On a trainer level-up, the default windows are shown, the trainer is selected and the
        /// camera is centred on its actor if one exists. The panel is then refilled with the new
        /// level before the level-up animation plays.
        /// </summary>
        void CharacterLevelUpEvent(Person person, int newLevel)
        {
            var trainer = person as PersonTrainer;
            if (trainer != null)
            {
                gui.windows.OnShowDefault();

                characterInteractionProvider.SelectCharacter(person.id);

                var actor = characterInteractionProvider.GetCharacterActor(person.id);
                if (actor != null)
                {
                    CameraController.instance.CenterCameraOn(actor.gameObject.transform.position);
                }

                UpdateTrainerPanelInfo(trainer);
                gui.hud.personPanel.trainer.playLvlUpAnim();
            }
        }

        void OnWindowClose(WindowType type)
        {
            // After the info window closes, the panel returns to the selected trainer, if any, and
            // all slot portraits are hidden.
            if (type is TrainersInfoView)
            {
                var trainer = logic.SelectedTrainer();
                if (trainer != null)
                    UpdateTrainerPanelInfo(trainer);

                foreach (var portrait in portraits)
                    portrait.Hide();
            }
        }

        void OnCharacterStateChangedEvent(Person person, PersonState oldState, PersonState newState)
        {
            var trainer = person as PersonTrainer;
            if (trainer != null)
            {
                // Only the transition into Refused installs the icon, so a Refused-to-Refused
                // change does not rebuild it.
                if (oldState != PersonState.Refused && newState == PersonState.Refused)
                    SetOverheadUIRefused(trainer);
            }
        }

        /// <summary>
        /// Replaces the trainer's overhead icon with a bored-state icon whose click runs
        /// TryResolveRefusedState; nothing happens when the trainer has no actor.
        /// </summary>
        private void SetOverheadUIRefused(PersonTrainer trainer)
        {
            var actor = characterInteractionProvider.GetCharacterActor(trainer.id);

            if (actor != null)
            {
                actor.RemoveOverheadUIIcon();

                var data = new OverheadUIDataCharacter()
                {                
                    state = OverheadUIDataCharacter.State.Bored,
                };

                var iconHolder = new OverheadIconInstanceHolder<SingleActionIcon>(characterOverheadIconPrefab);

                data.ApplyData(iconHolder.instance);
                iconHolder.icon.FrontIcon = false;
                iconHolder.instance.onClick.AddListener(() => TryResolveRefusedState(trainer));

                actor.SetOverheadUIIcon(iconHolder, true);
            }
        }

        /// <summary>
        /// Returns what SelectSuitableEquipment picks for the client among equipment in the given
        /// state.
        /// </summary>
        Equipment EquipForTrainerByState(IEnumerable<Equipment> equipments, PersonTrainerClient client, EquipmentState state)
        {
            return client.SelectSuitableEquipment(equipments, (equip) => equip.state == state);
        }

        /// <summary>
        /// Centres the camera on the equipment's actor and requests its selection.
        /// </summary>
        void FocusAndSelect(Equipment equip)
        {
            var equipActor = equipmentInteractionProvider.GetEquipmentActor(equip.id);
            CameraController.instance.CenterCameraOn(equipActor.gameObject.transform.position);
            equipmentInteractionProvider.SelectEquipmentRequest(equipActor.id, false);
        }

        /// <summary>
        /// Clients are checked in order. For each one, equipment in the trainer's room is preferred
        /// by state: complete first, then assembling, repairing and broken. The first match is
        /// focused and the method stops. Otherwise the first buyable suitable estate type opens the
        /// purchase dialog. A client with neither moves the search to the next client. For example,
        /// if the first client's only match is broken equipment and the second has complete
        /// equipment, the broken one is still focused.
        /// </summary>
        private void TryResolveRefusedState(PersonTrainer trainer)
        {
            //Find all equip in the trainer's room, in a usable or fixable state, allowed for the trainer's level
            var roomFilteredEquip = logic.Equipments.Where(e => e.roomName == trainer.roomType
                && (e.state == EquipmentState.AssemblyComplete
                || e.state == EquipmentState.Assembling
                || e.state == EquipmentState.Repairing
                || e.state == EquipmentState.Broken)
                && e.estateType.trainerLevelRequirement <= trainer.level
                ).ToArray();

            // This query has no ToArray, so it runs again for each client that reaches
            // SelectSuitableEstateType. It keeps the estate types unlocked at the player's level.
            var estateTypesAll = DataTables.instance.estateTypes.Values
                .Where(e => e.levelRequirement <= PlayerProfile.level);

            //Iterate over the trainer's clients
            foreach (var client in trainer.clients)
            {
                // Empty client slots are skipped.
                if (client.client == null) continue;

                //Check if there are any equipment of the needed type in the following states
                var equipedAssCom = EquipForTrainerByState(roomFilteredEquip, client.client, EquipmentState.AssemblyComplete);
                if (equipedAssCom != null)
                {
                    FocusAndSelect(equipedAssCom);
                    return;
                }

                var equipedAssembling = EquipForTrainerByState(roomFilteredEquip, client.client, EquipmentState.Assembling);
                if (equipedAssembling != null)
                {
                    FocusAndSelect(equipedAssembling);
                    return;
                }

                var equipedRepairing = EquipForTrainerByState(roomFilteredEquip, client.client, EquipmentState.Repairing);
                if (equipedRepairing != null)
                {
                    FocusAndSelect(equipedRepairing);
                    return;
                }

                var equipedBroken = EquipForTrainerByState(roomFilteredEquip, client.client, EquipmentState.Broken);
                if (equipedBroken != null)
                {
                    FocusAndSelect(equipedBroken);
                    return;
                }

                // If none of the suitable types can be bought, the loop goes on to the next
                // client.
                var estateTypesNeeded = client.client.SelectSuitableEstateType(estateTypesAll);
                if (estateTypesNeeded.Count > 0)
                {
                    foreach (var estateType in estateTypesNeeded)
                    {
                        if (logic.CanBuyEstateType(estateType))
                        {
                            ConfirmBuyEquip(estateType);
                            return;
                        }
                    }
                }
                else
                {
                    Debug.LogError("ACHTUNG: estateTypesNeeded.Count == 0");
                }
            }
        }

        /// <summary>
        /// Waits for the purchase dialog. If the player accepts, it opens the shop on the equipment
        /// category showing this estate type.
        /// </summary>
        private async void ConfirmBuyEquip(EstateType estateType)
        {
            var doBuy = await ModalDialog.ProposeToBuyEquipForTrainer(estateType);
            if (doBuy)
            {
                WindowWithOptionsRequest.Dispatch(
                    new XShop(),
                    new ShopWindowOptions()
                    {
                        Category = ShopItemType.Equipment,
                        ShowEstateType = estateType,
                    });
            }
        }

        /// <summary>
        /// Entry point for XP gains: a trainer able to level up gets the level-up icon, and any
        /// other trainer gets XP particles.
        /// </summary>
        public void OnXpUpdate(PersonTrainer trainer, int xp)
        {
            if (trainer.canLevelUp)
                SetOverheadUILevelUp(trainer);
            else
                SetOverheadUIXP(trainer, xp);
        }

        /// <summary>
        /// Replaces any overhead icon with a level-up icon whose click calls LevelUp. The
        /// needToUpdateOverheadUI flag is set only when the trainer has an actor.
        /// </summary>
        private void SetOverheadUILevelUp(PersonTrainer trainer)
        {
            var character = characterInteractionProvider.GetCharacterActor(trainer.id);

            if (character != null)
            {
                var lvlUpIcon = new OverheadIconInstanceHolder<SingleActionIcon>(characterOverheadTrainerLevelUpPrefab);
                lvlUpIcon.instance.onClick.AddListener(trainer.LevelUp);

                character.RemoveOverheadUIIcon();
                character.SetOverheadUIIcon(lvlUpIcon, true);

                trainer.needToUpdateOverheadUI = true;
            }
        }

        private void SetOverheadUIXP(PersonTrainer trainer, int xp)
        {
            var character = characterInteractionProvider.GetCharacterActor(trainer.id);
            if (character != null)
            {
                TrainerParticlesXP trainerParticlesExp = null;

                // If the current icon already carries XP particles, they are reused; otherwise the
                // XP icon replaces whatever icon was there.
                if (character.overheadUIIcon)
                {
                    trainerParticlesExp = character.overheadUIIcon.GetComponent<TrainerParticlesXP>();
                }

                if (trainerParticlesExp == null)
                {
                    var xpIcon = new OverheadIconInstanceHolder<SingleActionIcon>(characterOverheadTrainerXPPrefab);

                    character.RemoveOverheadUIIcon();
                    character.SetOverheadUIIcon(xpIcon, true);

                    trainerParticlesExp = xpIcon.icon.GetComponent<TrainerParticlesXP>();
                }

                if (trainerParticlesExp)
                {
                    // Particles play after 0.5 seconds. The inner check uses Unity's overloaded
                    // null test, so particles destroyed during the delay are skipped.
                    DelayedInvoke(() =>
                    {
                        if (trainerParticlesExp != null)
                        {
                            trainerParticlesExp.Play(xp);
                        }
                    }, 0.5f);
                }
            }
        }

        // ------------------------------------------------------------------------------
    }
}
