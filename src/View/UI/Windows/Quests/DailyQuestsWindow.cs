/*
 * Runs the daily quests window. When its view model raises the backpack-open event, it shows the
 * back image and fades the main canvas group out over one second. When the backpack view then
 * reports that its animation is over, the window hides itself. Both handlers unsubscribe on their
 * first call, so each one fires at most once for each window instance.
 */
using System;
using JetBrains.Annotations;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    public class DailyQuestsWindow : Window<DailyQuestsWindowViewModel, DailyQuestsWindowOptions>
    {
        [EditorAssigned]
        [SerializeField]
        protected Image back;

        [EditorAssigned]
        [SerializeField]
        protected CanvasGroup mainWindow;

        [EditorAssigned]
        [SerializeField]
        protected BackPackView backPackView;

        public override WindowType Type => new DailyQuests();

        protected override DailyQuestsWindowOptions DefaultOptions => new DailyQuestsWindowOptions();

        /// <summary>
        /// The options type carries no fields, so there is nothing to read from it here.
        /// </summary>
        protected override void ParseOptions(DailyQuestsWindowOptions options) { }
        
        protected override void Start()
        {
            base.Start();

            ViewModel.OpenBackpack += OnBackpackOpening;
            backPackView.AnimationOver += OnAnimationOver;
        }

        private void OnAnimationOver()
        {
            backPackView.AnimationOver -= OnAnimationOver;
            Hide();
        }

        private void OnBackpackOpening(Logic.Quests.DailyQuest.DailyQuest dailyQuest)
        {
            ViewModel.OpenBackpack -= OnBackpackOpening;
            back.gameObject.SetActive(true);
            mainWindow.FadeOut(1f);
        }
    }
}
