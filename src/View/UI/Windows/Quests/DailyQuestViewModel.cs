using GalraLio.MyGym.Logic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.DailyQuest.Types;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    /// <summary>
    /// View model for one daily quest card; the card's face is chosen from State, which UpdateState
    /// derives from the quest's flags.
    /// </summary>
    [Binding]
    public class DailyQuestViewModel : IDailyQuestPanelViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Handlers start as no-op lambdas so Flip and HintErrorOccured can be raised without a
        /// null check even when nothing is bound.
        /// </summary>
        [Binding] public event Action<Action> Flip = f => { };
        [Binding] public event Action<string> HintErrorOccured = s => { };

        [Binding]
        public float ProgressValue => Quest.IterationsDone / (float) Quest.IterationsGoal;
        
        [Binding]
        public string ProgressString => $"{Quest.IterationsDone}/{Quest.IterationsGoal}";
        
        [Binding]
        public string Title => Quest.Title;
        
        [Binding]
        public Sprite Icon => Quest.Icon;

        [Binding]
        public Sprite SecondaryIcon => Quest.SecondaryIcon;
        
        [Binding]
        public bool HasIcon => Quest.Icon != null;
        
        [Binding]
        public bool HasSecondaryIcon => Quest.SecondaryIcon != null;

        [Binding]
        public bool HasPreview => Quest.Preview != null;
        
        [Binding]
        public GameObject Preview => Quest.Preview;

        [Binding]
        public bool HasPreiewPrefab => Preview != null;
        
        /// <summary>
        /// Empty when the quest has no timer, so the label shows nothing instead of throwing.
        /// </summary>
        [Binding] public string Cooldown => Quest.Timer?.TimeSpan.ToShortTimeString() ?? string.Empty;
        /// <summary>
        /// Skipping is offered only in CostOrFree mode with a positive cost; a zero or missing cost
        /// hides the skip.
        /// </summary>
        [Binding] public bool SkipAvailable => Quest.SkipMode == GalraLio.MyGym.Logic.Common.SkipLogic.SkipMode.CostOrFree && Quest.SkipCost != null && Quest.SkipCost.value > 0;
        /// <summary>
        /// Falls back to 1 when there is no cost; that value is only for display, since
        /// SkipAvailable is already false in that case.
        /// </summary>
        [Binding] public int SkipCost => Quest.SkipCost?.value ?? 1;

        private ObservableList<QuestRewardViewModel> rewards = new ObservableList<QuestRewardViewModel>();
        [Binding] public ObservableList<QuestRewardViewModel> Rewards
        {
            get { return rewards; }
            set
            {
                if (object.Equals(rewards, value))
                    return;
                rewards = value;
                OnPropertyChanged(nameof(Rewards));
            }
        }
        
        [Binding] public bool IsInProgress => State == DailyQuestState.InProgress;
        [Binding] public bool IsNew => State == DailyQuestState.New;
        [Binding] public bool IsReadyToClaim => State == DailyQuestState.ReadyToClaim;
        [Binding] public bool IsInCooldown => State == DailyQuestState.Cooldown;

        /// <summary>
        /// Replacing the quest raises change events for every member derived from it, so bindings
        /// refresh after OnDailyQuestReplaced.
        /// </summary>
        private DailyQuest Quest
        {
            get { return quest; }
            set
            {
                if (object.Equals(quest, value))
                    return;
                quest = value;

                OnPropertyChanged(nameof(ProgressValue));
                OnPropertyChanged(nameof(ProgressString));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(Icon));
                OnPropertyChanged(nameof(SecondaryIcon));
                OnPropertyChanged(nameof(HasIcon));
                OnPropertyChanged(nameof(HasSecondaryIcon));
                OnPropertyChanged(nameof(HasPreview));
                OnPropertyChanged(nameof(Preview));
                OnPropertyChanged(nameof(HasPreiewPrefab));
                OnPropertyChanged(nameof(Cooldown));
                OnPropertyChanged(nameof(SkipAvailable));
                OnPropertyChanged(nameof(SkipCost));
                OnPropertyChanged(nameof(Quest));
            }
        }

        private DailyQuestState State
        {
            get { return state; }
            set
            {
                if (state == value)
                    return;
                state = value;

                OnPropertyChanged(nameof(IsInProgress));
                OnPropertyChanged(nameof(IsNew));
                OnPropertyChanged(nameof(IsReadyToClaim));
                OnPropertyChanged(nameof(IsInCooldown));
                OnPropertyChanged(nameof(State));
            }
        }

        private DailyQuest quest;
        private DailyQuestState state;
        
        public DailyQuestViewModel(DailyQuest quest)
        { 
            Quest = quest;
            AddRewards(Quest.Reward);
            UpdateState();
        }
        
        /// <summary>
        /// Order matters: an unclaimed completed quest wins over IsNew, and Cooldown needs both a
        /// claim and a running timer; anything else counts as in progress.
        /// </summary>
        private void UpdateState()
        {
            if (Quest.Completed && !Quest.Claimed)
            {
                State = DailyQuestState.ReadyToClaim;
                return;
            }
            if (Quest.IsNew)
            {
                State = DailyQuestState.New;
                return;
            }
            if (Quest.Claimed && Quest.Timer != null)
            {
                State = DailyQuestState.Cooldown;
                return;
            }
            
            State = DailyQuestState.InProgress;
        }

        private void AddRewards(QuestRewards rewards)
        {
            List<QuestRewardViewModel> tempRewards = new List<QuestRewardViewModel>();
            
            // Currency rewards come first, sorted by type in descending order, then experience,
            // then resources.
            foreach (CurrencyQuestRewardItem item in rewards.RewardItems.OfType<CurrencyQuestRewardItem>().OrderByDescending(item => item.BaseReward.Type))
                tempRewards.Add(new CurrencyRewardViewModel(item));
            
            if(rewards.experience != null)
                tempRewards.Add(new ExpRewardViewModel(rewards.experience));
            
            foreach (ResourceQuestRewardItem item in rewards.RewardItems.OfType<ResourceQuestRewardItem>())
                tempRewards.Add(new ResourceRewardViewModel(item));

            // Plain "{0}" format so amounts show without any bonus decoration.
            foreach (var rewardViewModel in tempRewards)
                rewardViewModel.NoBonusFormatString = "{0}";

            // Cleared and refilled in one batch so the list holds only the current quest's
            // rewards.
            Rewards.Clear();
            Rewards.AddRange(tempRewards);
        }

        [Binding]
        public void OnTap()
        {
            switch (State)
            {
                case DailyQuestState.New:
                    // The New state is cleared only inside the flip callback, so the card's face
                    // changes at the midpoint of the turn.
                    Flip(() =>
                    {
                        Quest.WasSeen();
                        UpdateState();
                    });
                    break;
                case DailyQuestState.ReadyToClaim:
                    // Claim happens right away; the flip only redraws the card in its new state.
                    Quest.WasSeen();
                    Quest.Claim();
                    Flip(UpdateState);
                    break;
                case DailyQuestState.InProgress:
                {
                    // In progress, a tap asks for a hint; a failure shows the localized error
                    // message through HintErrorOccured.
                    QuestHintResult hintRes = Quest.PerformHint();
                    if (!hintRes.HintPerformed)
                        HintErrorOccured(Loc.Get(hintRes.ErrorLocId));
                    break;
                }
            }
        }

        [Binding]
        public async void TrySkip()
        {
            // The skip runs only while cooling down and when a paid or free skip is offered.
            if (State == DailyQuestState.Cooldown && SkipAvailable)
            {
                await Quest.TrySkipAsync();
                Quest.WasSeen();
            }
        }
        
        /// <summary>
        /// Every card receives replacement notices; only the one showing oldOne swaps to the new
        /// quest and flips.
        /// </summary>
        public void OnDailyQuestReplaced(DailyQuest oldOne, DailyQuest newOne)
        {
            if (Quest != oldOne)
                return;

            Quest = newOne;
            Flip(UpdateState);
        }
        
        
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
