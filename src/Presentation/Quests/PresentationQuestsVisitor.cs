/*
 * Drives the visitor quest list window and the selected visitor's person panel from the visitor
 * quest manager. The list is rebuilt by a coroutine that waits one frame. It fills one row per
 * quest, in timer mode while the quest still waits and in normal mode with progress and reward
 * otherwise. Once the player reaches the club's first expand level, it appends a "next visitor"
 * row with idx -1. Live updates refresh only timers, and selection events from the character and
 * equipment providers restyle the matching row and the person panel. The constructor subscribes to
 * static and provider events, so OnDestroy must be called to remove them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.PersonPanel;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;
using VisitorQuestObjectiveLogic = GalraLio.MyGym.Logic.Quests.Visitor.VisitorQuestObjectiveLogic;

namespace GalraLio.MyGym.Presentation.Quests
{
    public class PresentationQuestsVisitor : BasePresentationNested<VisitorQuestsManager, PresentationQuests>
    {
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject] public IRoomManager RoomManager { get; set; }

        [Inject] public VisitorQuestsUpdated VisitorQuestsUpdated { get; set; }

        [Inject] public LogicTrainers LogicTrainers { get; set; }

        [Inject] public WindowRequestSignal WindowRequestSignal { get; set; }

        [Inject] public Game Game { get; set; }



        private readonly VisitorQuestsView view;

        /// <summary>
        /// Stays non-null while a rebuild is pending, so further ScheduleUpdateView calls are
        /// ignored until UpdateViewJob clears it at its end.
        /// </summary>
        private IEnumerator updateViewJob;

        public PresentationQuestsVisitor(VisitorQuestsManager logic, PresentationQuests parentFacade)
            : base(logic, parentFacade)
        {
            view = gui.visitorQuests;
            // Showing the window schedules a full rebuild, while live updates only refresh timers.
            view.OnUpdateContentOnShow_Callback = ScheduleUpdateView;
            view.OnItemSelected_Callback = OnItemSelected;
            view.OnLiveUpdate_Callback = UpdateTimers;
            view.OnHide_Callback = OnHide;

            StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event += OnSetSelectionEvent;
            StaticEvent<CharacterTypeChangedEvent.Delegate, Person>.Event += OnCharacterTypeChangedEvent;

            parent.characterInteractionProvider.onCharacterSelected += OnCharacterSelected;
            parent.characterInteractionProvider.onCharacterDeselected += OnCharacterDeselected;
            parent.characterInteractionProvider.onEndExercise += OnEndExercise;

            parent.equipmentInteractionProvider.onEquipmentSelected += OnEquipmentSelected;
            parent.equipmentInteractionProvider.onEquipmentDeselected += OnEquipmentDeselected;
        }

        /// <summary>
        /// Raised with a row's idx when a row is clicked that is not the style row. It may have no
        /// subscribers.
        /// </summary>
        public event Action<int> SelectVisitorById;

        public void OnDestroy()
        {
            StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event -= OnSetSelectionEvent;
            StaticEvent<CharacterTypeChangedEvent.Delegate, Person>.Event -= OnCharacterTypeChangedEvent;

            parent.characterInteractionProvider.onCharacterSelected -= OnCharacterSelected;
            parent.characterInteractionProvider.onCharacterDeselected -= OnCharacterDeselected;
            parent.characterInteractionProvider.onEndExercise -= OnEndExercise;
            
            parent.equipmentInteractionProvider.onEquipmentSelected -= OnEquipmentSelected;
            parent.equipmentInteractionProvider.onEquipmentDeselected -= OnEquipmentDeselected;
        }

        /// <summary>
        /// Writes "count/capacity" and dispatches the same pair. Example: 7 actual quests with a
        /// club style capacity of 10 gives "7/10". From the first expand level onward, one row is
        /// added on top of the current row count and set to next-visitor mode. Its idx of -1 makes
        /// OnItemSelected open the Style window. When the view is visible, UpdateViewJob has just
        /// sized the rows to the quest count, so this row comes last.
        /// </summary>
        private void UpdateStyleAndCapacity()
        {
            var maxCapacity = RoomManager.RoomCapacity.GetStyleCapacity(RoomType.Club);
            var visitorCount = logic.ActualQuestsCount();
            view.txtVisitorCount = $"{visitorCount}/{maxCapacity}";
            VisitorQuestsUpdated.Dispatch(visitorCount, maxCapacity);

            bool scrollContentToShow = PlayerProfile.level >= RoomManager.RoomCapacity.GetFirstExpandLevel(RoomType.Club);
            if (scrollContentToShow)
            {
                view.UpdateItemsCount(view.items.Count + 1);
                var viewItem = view.items[view.items.Count - 1];

                int stylePoints = RoomManager.RoomCapacity.GetTotalStylePoints(RoomType.Club, -1);
                var nextVisitorModel = RoomManager.RoomCapacity.GetStyleLevelForNextVisitor(stylePoints);
                viewItem.SetNextVisitorMode(nextVisitorModel);
                viewItem.idx = -1;
            }
        }

        /// <summary>
        /// Hiding the window clears the selected row.
        /// </summary>
        private void OnHide()
        {
            view.SetSelectedItem(null, false);
        }

        /// <summary>
        /// Starts a rebuild only when none is pending and the game has started. Otherwise the
        /// request is ignored.
        /// </summary>
        public void ScheduleUpdateView()
        {
            if (updateViewJob == null && Game.HasStarted)
            {
                updateViewJob = UpdateViewJob();
                parent.StartCoroutine(updateViewJob);
            }
        }

        /// <summary>
        /// Rows are matched to quests by index. A quest with no matching row, or a null quest or
        /// row, is logged and skipped. Quests whose time left is 0 or less are skipped too, so rows
        /// in normal mode are left as they are. Example: 5 quests and 4 rows logs an error for the
        /// quest at index 4.
        /// </summary>
        private void UpdateTimers()
        {
            if (logic.Quests == null)
            {
                Debug.LogError($"PresentationQuestsVisitor logic.quests == null");
                return;
            }

            for (int i = 0; i < logic.Quests.Count; i++)
            {
                VisitorQuestLogic quest = logic.Quests[i];

                if (view.items.Count < i + 1)
                {
                    Debug.LogError($"Update timers error: quests.count is {logic.Quests.Count}, viewItem.count is {view.items.Count}, they should be equal! Skipping this quest");
                    continue;
                }

                VisitorQuestsViewItem viewItem = view.items[i];
                
                if (quest == null || viewItem == null)
                {
                    Debug.LogError($"Update timers error: quest = {quest}, viewItem = {viewItem}");
                    continue;
                }

                float timeLeft = quest.TimeLeft;
                if (timeLeft <= 0)
                {
                    continue;
                }

                Cost cost = quest.SkipCost;
                viewItem.time = PrintHelper.GetTimeString(timeLeft);
                viewItem.skipPrice = cost.value;
            }
        }

        /// <summary>
        /// Selects the row whose idx equals visitorId and clears the rest, but only while the view
        /// is visible.
        /// </summary>
        public void OnSelectVisitor(int visitorId)
        {
            if (view.isVisible)
            {
                var count = view.items.Count;
                for (int i = 0; i < count; i++)
                {
                    VisitorQuestsViewItem item = view.items[i];
                    item.selected = visitorId == item.idx;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the person is a PersonVisitor. If the person is also a
        /// PersonTrainerClient, the panel takes the trainer panel's colour and hides the claim and
        /// kick buttons.
        /// </summary>
        private void UpdateVisitorInfo(Person person)
        {
            var isVisitorManagerAvailable = LogicTrainers.CanUseMyFeature.CanUse;
            var canAssignSomeone = LogicTrainers.CanAssignSomeone;
            var visitor = person as PersonVisitor;
            var client = person as PersonTrainerClient;
            var isTrainerClient = client != null;
            if (visitor == null)
                return;

            // Only ShowVisitor depends on the visitor card. The panel fields below are filled in
            // every case.
            if (visitor.HaveVisitorCard)
            {
                gui.hud.personPanel.ShowVisitor();
            }

            var overheadPanel = gui.hud.personPanel.visitor;
            var quest = visitor.visitorQuest;
            // A visitor without a quest is logged and its panel is hidden.
            if (quest == null)
            {
                Debug.LogErrorFormat("Visitor id{0} {1} has no quest", visitor.id, visitor.name);
                overheadPanel.gameObject.SetActive(false);
                return;
            }
            var isTrainerAssignable = LogicTrainers.IsAvailableWithSkill(quest.TrainerLevel);

            overheadPanel.personName = person.name;
            overheadPanel.portrait = parent.characterInteractionProvider.GetPortrait(person.id);
            
            // Assign needs the trainer feature, the visitor's own permission, someone assignable
            // and a trainer with the quest's level. "Not available" shows when nobody is
            // assignable, and "not with skill" shows when someone is assignable but lacks the
            // skill. Both need an open quest and a visitor who is not already a trainer client.
            overheadPanel.btnAssignTrainerOn = isVisitorManagerAvailable && visitor.canAssignTrainer
                                                   && canAssignSomeone && isTrainerAssignable;
            overheadPanel.workingWithTrainerOn = isVisitorManagerAvailable && isTrainerClient;
            overheadPanel.btnTrainerNotAvailable = isVisitorManagerAvailable && !canAssignSomeone && !isTrainerClient && !quest.Completed;
            overheadPanel.btnNotTrainerWithSkill = isVisitorManagerAvailable && canAssignSomeone && !isTrainerClient &&
                                                   !quest.Completed && !isTrainerAssignable;
            if (client != null)
            {
                overheadPanel.bgColor = gui.hud.personPanel.trainer.bgColor;
                overheadPanel.btnClaimOn = false;
                overheadPanel.btnKickOn = false;
            }
            else
            {
                overheadPanel.bgColor = UnityEngine.Color.white;
                overheadPanel.btnClaimOn = quest.Completed;
                // Kick is offered only to an idle visitor who is not a trainer client.
                overheadPanel.btnKickOn = visitor.state == Data.Person.PersonState.Idle;
            }

            // The panel has three task slots. Objectives beyond three are not shown, and slots
            // past ObjectivesCount are marked empty. Exercise objectives use their exercise's icon
            // and tier. Other objectives use an icon chosen by exercise type with tier 0.
            for (int i = 0; i < 3; i++)
            {
                VisitorQuestObjectiveLogic objective;

                if (i < quest.ObjectivesCount)
                {
                    objective = quest.Objectives[i];

                    overheadPanel.tasks[i].empty = false;
                    overheadPanel.tasks[i].tier = 0;
                    if (objective.Type == VisitorQuestType.Exercise)
                    {
                        overheadPanel.tasks[i].exerciseSprite =
                            GUICollections.instance.exerciseSpritesList.array[objective.Exercise.icon];
                        overheadPanel.tasks[i].tier = objective.Exercise.tier;
                    }
                    else
                    {
                        overheadPanel.tasks[i].exerciseSprite =
                            GUICollections.instance.stateSpritesList.array[
                                GUICollections.GetIconIdxForExerciseType(quest.Objectives[i].ExerciseType)];
                    }

                    overheadPanel.tasks[i].txtCount = FormatVisitorQuestObjectiveProgress(objective);
                    overheadPanel.tasks[i].done = objective.Completed;
                }
                else
                {
                    overheadPanel.tasks[i].empty = true;
                }

                // The reward is set inside the loop, so it is set again for each of the three
                // slots with the same values. When selected equipment has an actor, the reward
                // shown is the estimate for that equipment; otherwise it is the quest's base
                // reward.
                IEquipmentActor equipmentActor = null;
                if (parent.equipmentInteractionProvider.selectedEquipmentId != EquipmentData.InvalidId)
                {
                    equipmentActor =
                        parent.equipmentInteractionProvider.GetEquipmentActor(parent.equipmentInteractionProvider
                            .selectedEquipmentId);
                }

                if (equipmentActor != null)
                {
                    overheadPanel.SetQuestReward(quest.CalculateEstimatedRewardsForEquipment(equipmentActor.equipmentInfo), quest.ShouldBecomeSportsman);
                }
                else
                {
                    overheadPanel.SetQuestReward(quest.Reward,quest.ShouldBecomeSportsman);
                }
            }
        }

        /// <summary>
        /// Only the selection of a visitor refreshes the panel. Deselection and focus are ignored.
        /// </summary>
        private void OnSetSelectionEvent(Person person, bool selected, bool focus)
        {
            if (person is PersonVisitor)
            {
                if (selected)
                    UpdateVisitorInfo(person);
            }
        }

        private void OnCharacterTypeChangedEvent(Person person)
        {
            if (person is PersonVisitor)
            {
                UpdateVisitorInfo(person);
            }
        }

        /// <summary>
        /// Reacts only when the finishing person is the selected character. A non-visitor gives a
        /// null id, which never equals the selected id. DelayedInvoke with 0 moves the panel
        /// refresh out of this event call.
        /// </summary>
        private void OnEndExercise(IPersonInfo personInfo, int equipmentId, Data.Exercise exercise,
            Data.Person.ExerciseInitiator initiator, ExerciseFlags flags)
        {
            var visitor = personInfo as PersonVisitor;
            if (visitor?.id == parent.characterInteractionProvider.selectedCharacterId)
            {
                parent.DelayedInvoke(() => UpdateVisitorInfo(visitor), 0);
            }
        }

        private void OnCharacterSelected(IPersonInfo personInfo, bool focus)
        {
            PersonSelectionChanged(personInfo.id, true);
        }

        private void OnCharacterDeselected(IPersonInfo personInfo)
        {
            PersonSelectionChanged(personInfo.id, false);
        }
        
        /// <summary>
        /// Selection and deselection both lead to the same refresh. The equipment id is not used to
        /// find the row.
        /// </summary>
        private void OnEquipmentSelected(int equipmentId, IEquipmentInfo equipmentInfo)
        {
            EquipmentSelectionChanged(equipmentId);
        }

        private void OnEquipmentDeselected(int equipmentId)
        {
            EquipmentSelectionChanged(equipmentId);
        }

        /// <summary>
        /// The idx -1 row opens the Style window only from the first expand level onward. In every
        /// other case the row's idx is passed to SelectVisitorById.
        /// </summary>
        private void OnItemSelected(VisitorQuestsViewItem item)
        {
            if (item != null)
            {
                bool scrollContentToShow = PlayerProfile.level >= RoomManager.RoomCapacity.GetFirstExpandLevel(RoomType.Club);
                if (scrollContentToShow && item.idx == -1)
                {
                    WindowRequestSignal.Dispatch(new Style());
                }
                else
                {
                    SelectVisitorById?.Invoke(item.idx);
                }
            }
        }

        /// <summary>
        /// Shows the estimated reward for the selected equipment only when this row is selected,
        /// some equipment is selected and its actor exists. Otherwise it shows the quest's base
        /// reward.
        /// </summary>
        private void UpdateNormalModeItem(VisitorQuestLogic quest, VisitorQuestsViewItem viewItem)
        {
            IEquipmentInfo equipmentInfo = null;
            if (parent.equipmentInteractionProvider.selectedEquipmentId != EquipmentData.InvalidId
                && viewItem.selected)
            {
                IEquipmentActor equipmentActor =
                    parent.equipmentInteractionProvider.GetEquipmentActor(parent.equipmentInteractionProvider
                        .selectedEquipmentId);
                if (equipmentActor != null)
                    equipmentInfo = equipmentActor.equipmentInfo;
            }

            viewItem.SetNormalMode(quest.ObjectivesCount, quest.ObjectivesCompleted,
                equipmentInfo == null ? quest.Reward : quest.CalculateEstimatedRewardsForEquipment(equipmentInfo), quest.ShouldBecomeSportsman);
        }

        /// <summary>
        /// The first yield delays the rebuild by one frame. Rows are resized to the quest count and
        /// filled by index. Rows for quests with time left go to timer mode with time, skip price
        /// and a skip handler; the others go to normal mode with selection, reward, name and
        /// visitor id. Timer rows do not get a new idx or name here. The capacity update runs even
        /// when the view is hidden, and clearing updateViewJob last allows the next schedule.
        /// </summary>
        private IEnumerator UpdateViewJob()
        {
            yield return null;

            if (view.isVisible)
            {
                var quests = logic.Quests;
                view.UpdateItemsCount(quests.Count);

                for (int i = 0; i < quests.Count; i++)
                {
                    VisitorQuestLogic quest = quests[i];
                    VisitorQuestsViewItem viewItem = view.items[i];

                    // Set for every row, in timer mode and in normal mode alike.
                    viewItem.isTrainerClient = LogicTrainers.IsTrainerClient(quest.VisitorId);
                    
                    float timeLeft = quest.TimeLeft;
                    if (timeLeft > 0)
                    {
                        Cost cost = quest.SkipCost;
                        viewItem.SetTimerMode();
                        viewItem.time = PrintHelper.GetTimeString(timeLeft);
                        viewItem.skipPrice = cost.value;
                        // SetTimerMode dropped the skip call of the row's former quest.
                        viewItem.skipHandler += () => { ((ISkippable)quest).TrySkipAsync(null); };
                    }
                    else
                    {
                        // Must come before UpdateNormalModeItem, which reads viewItem.selected to
                        // decide on the equipment estimate.
                        viewItem.selected = parent.characterInteractionProvider.selectedCharacterId == quest.VisitorId;
                        UpdateNormalModeItem(quest, viewItem);

                        ICharacterActor characterActor =
                            parent.characterInteractionProvider.GetCharacterActor(quest.VisitorId);
                        // The name is left empty when the visitor has no character actor.
                        viewItem.visitorName = characterActor == null ? string.Empty : characterActor.personInfo.name;
                        viewItem.idx = quest.VisitorId;
                    }
                }
            }

            UpdateStyleAndCapacity();
            updateViewJob = null;
        }

        /// <summary>
        /// Updates the first normal row whose idx matches, then stops. If the manager has no quest
        /// for the person, only the selected flag changes.
        /// </summary>
        private void PersonSelectionChanged(int personId, bool selected)
        {
            if (view.isVisible)
            {
                foreach (VisitorQuestsViewItem viewItem in view.items)
                {
                    if (viewItem.itemType == VisitorQuestsViewItem.Type.Normal && viewItem.idx == personId)
                    {
                        viewItem.selected = selected;
                        VisitorQuestLogic quest = logic.GetVisitorQuest(personId);
                        if (quest != null)
                        {
                            UpdateNormalModeItem(quest, viewItem);
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no character is selected (InvalidId) or the view is hidden. Otherwise
        /// it recomputes the reward of each normal row belonging to the selected character.
        /// </summary>
        private void EquipmentSelectionChanged(int equipmentId)
        {
            if (view.isVisible &&
                parent.characterInteractionProvider.selectedCharacterId != PersonData.InvalidId)
            {
                foreach (VisitorQuestsViewItem viewItem in view.items)
                {
                    if (viewItem.itemType == VisitorQuestsViewItem.Type.Normal && viewItem.idx ==
                        parent.characterInteractionProvider.selectedCharacterId)
                    {
                        VisitorQuestLogic quest = logic.GetVisitorQuest(viewItem.idx);
                        if (quest != null)
                        {
                            UpdateNormalModeItem(quest, viewItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: 2 iterations done of a goal of 5 gives "2/5".
        /// </summary>
        private string FormatVisitorQuestObjectiveProgress(VisitorQuestObjectiveLogic quest)
        {
            return string.Format($"{quest.IterationsDone}/{quest.IterationsGoal}");
        }
    }
}
