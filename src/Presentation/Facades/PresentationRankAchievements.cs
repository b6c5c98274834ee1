/*
 * Supplies data from LogicRankAchievements to the rank achievements window and the rank level-up
 * popup. The view gets ShowUpdateView as its update-on-show callback. That method fills each list
 * row from logic.tasks, then waits to the end of the frame and scrolls to the first task that is
 * completed but not claimed. The first rebuild runs one-time logic steps before it reads the
 * tasks. RankLevelUp shows the popup; Subscribe links the popup's claim button to the logic.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Achievements.Facade;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.Rooms.LinearExpandRoom;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using UnityEngine;
using JetBrains.Annotations;

namespace GalraLio.MyGym.Presentation.Facades
{
    public class PresentationRankAchievements :
        BasePresenter<
            PresentationRankAchievements, LogicRankAchievements>
    {
        [Inject] public LogicTutorial LogicTutorial { get; set; }

        private RankAchievmentsView view;
        LinearExpandRoomView sportRoom;

        /// <summary>
        /// Set in UpdateView to the row of the first task that is completed but not yet claimed. It
        /// stays null when there is no such task, and then no scrolling happens.
        /// </summary>
        private RectTransform firstUnclaimedItem = null;
        /// <summary>
        /// Cleared on the first UpdateView, so the one-time logic calls there run once per
        /// presenter instance.
        /// </summary>
        bool firstLaunch = true;

        public override void Subscribe(LogicRankAchievements logic)
        {
            base.Subscribe(logic);

            gui.rankLvlUp.OnClaim = logic.OnClaimLevelUp;
        }

        protected override void Awake()
        {
            base.Awake();
            gui.hud.Get<AchievementsHudButton>().Clicked += MoveToHQandShowView;
            view = gui.rankAchievements;
            view.OnUpdateContentOnShow_Callback = ShowUpdateView;
        }

        protected override void Start()
        {
            base.Start();
            var rooms = GetComponent<RoomsPresenterGame>();
            var SportClub = rooms.GetRoom("SportClub");
            // Passed to the task formatter in UpdateView. It stays null until Start has run.
            sportRoom = SportClub.RoomConductor.gameObject.GetComponent<LinearExpandRoomView>();
        }

        public void UpdateIfVisible()
        {
            if (view.isVisible)
            {
                UpdateView();
            }
        }
        
        private void MoveToHQandShowView()
        {
            // Both branches show the view; a missing hq only adds an error log.
            if (view.hq != null)
            {               
                view.Show();
            }
            else
            {
                Debug.LogError("PresentationRankAchievements view.hq = null");
                view.Show();
            }
            
        }

        private void ShowUpdateView()
        {
            UpdateView();
            StartCoroutine(CenterOnUnclaimed());
        }

        IEnumerator CenterOnUnclaimed()
        {
            // Waits until the end of the current frame, after UpdateView has reassigned every row,
            // before it scrolls.
            yield return new WaitForEndOfFrame();
            if (firstUnclaimedItem != null)
            {
                view.CenterScrollToItem(firstUnclaimedItem);
            }
        }

        private void UpdateView()
        {
            // These one-time steps run before logic.tasks is read below: the rank may advance and
            // achievements are synced. The layout coroutine runs at the end of this frame.
            if(firstLaunch)
            {
                firstLaunch = false;
                logic.GoNextRunkIfNecessary();
                StartCoroutine(UglyHackFixLayout());
                logic.SyncAllAchievements();
            }

            var achievementsList = logic.tasks;
            // Resizes the row list to the task count, so rows and tasks match by index i.
            view.list.UpdateItemsCount(achievementsList.Count);
            var viewItems = view.list.items;

            view.completedRatio = logic.completedRatio;
            view.rankName = logic.rankName;
            // Reset before the loop so a row from an earlier update is never reused. Example:
            // tasks [claimed, in progress, completed, completed] select row 2, the first completed
            // and unclaimed task.
            firstUnclaimedItem = null;
            for (int i = 0; i < achievementsList.Count; i++)
            {
                //logic data items
                var logicItem = achievementsList[i];
                //game view items
                var viewItem = viewItems[i];

                var lf = new RankAchievementTaskFormatter(logicItem, sportRoom);

                viewItem.idx = i;
                viewItem.title = lf.title;
                viewItem.subTitle = lf.subTitle;
                viewItem.hint.title = lf.hintTitle;
                viewItem.hint.desc = lf.hintDesc;
                viewItem.icon = lf.icon;
                viewItem.reward = logicItem.reward;

                if (!logicItem.claimed)
                {
                    viewItem.claimOn = false;
                    viewItem.progressOn = true;
                    viewItem.completedOn = false;
                    viewItem.steps = lf.steps;
                    viewItem.progress = lf.progress;

                    // claimOn ends up equal to completed, replacing the false set above. Every
                    // unclaimed row gets the claim callback, whether or not claiming is on.
                    viewItem.claimOn = logicItem.completed;
                    viewItem.OnClaim_Callback = logic.OnClaim;

                    if(firstUnclaimedItem == null && logicItem.completed)
                    {
                        firstUnclaimedItem = viewItem.transform as RectTransform;
                    }
                }
                else if (logicItem.completedAndClaimed)
                {
                    viewItem.claimOn = false;
                    viewItem.progressOn = false;
                    viewItem.completedOn = true;
                }
                else
                {
                    // A task that is claimed but not completedAndClaimed is logged as an error and
                    // still shown as completed.
                    Debug.LogError("IMPOSIBRU: Achievement item claimed but not completed");
                    viewItem.claimOn = false;
                    viewItem.progressOn = false;
                    viewItem.completedOn = true;
                }
            }
        }

        IEnumerator UglyHackFixLayout()
        {
            yield return new WaitForEndOfFrame();
            view.UglyHackFixLayout();
        }

        public void RankLevelUp(int reward, int rank)
        {
            // Shows the popup first, then sets the reward and rank values on it.
            gui.rankLvlUp.Show();
            gui.rankLvlUp.reward = reward;
            gui.rankLvlUp.rank = rank;
        }
    }
}
