/*
 * Builds the bound data for the daily quests window. In Start it adds a panel for each quest that
 * is not of the backpack type. It then pads the list with locked slots, and it picks the first
 * quest of type DailyQuest as the backpack quest. That quest's progress is exposed as "done/goal"
 * text and as a 0–1 fraction raised through BackpackInitialized and BackpackRefreshed. The claim
 * and replacement signals are subscribed in Start and removed in OnDestroy. A claim recomputes the
 * backpack progress, and a replacement is forwarded to every panel.
 */
using System;
using System.Diagnostics;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    [Binding]
    public class DailyQuestsWindowViewModel : WindowViewModel
    {
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private ObservableList<IDailyQuestPanelViewModel> _dailyQuests = new ObservableList<IDailyQuestPanelViewModel>();
        
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private string _backpackProgress = string.Empty;

        [Inject]
        public LogicQuests LogicQuests { get; set;  }
        
        [Inject]
        public DailyQuestReplaced DailyQuestReplaced { get; set; }
        
        [Inject]
        public IDailyQuestGenerator Generator { get; set; }

        [Inject]
        public QuestClaimed<DailyQuest, DailyQuestData> QuestClaimed { get; set; }

        [Binding]
        public ObservableList<IDailyQuestPanelViewModel> DailyQuests
        {
            get => _dailyQuests;
            set
            {
                if (Equals(_dailyQuests, value))
                    return;
                _dailyQuests = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string BackpackProgress
        {
            get => _backpackProgress;
            private set
            {
                if (string.Equals(_backpackProgress, value))
                    return;
                _backpackProgress = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        [Binding]
        public event Action<float>    BackpackInitialized = _ => { };
        [Binding]
        public event Action<float>    BackpackRefreshed   = _ => { };
        [Binding]
        public event Action           CantOpenBackpack    = () => { };
        [Binding]
        public event Action<DailyQuest> OpenBackpack        = _ => { };

        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private DailyQuest _backpackQuest;

        private DailyQuest BackpackQuest
        {
            get => _backpackQuest;
            set
            {
                if (Equals(_backpackQuest, value))
                    return;
                _backpackQuest = value;
                OnPropertyChanged();
            }
        }
        
        protected override void Start()
        {
            base.Start();
            
            QuestClaimed.AddListener(OnDailyQuestClaimed);
            DailyQuestReplaced.AddListener(OnDailyQuestReplaced);

            var visibleQuests = LogicQuests.DailyQuests.Quests
                .Where(quest => quest.DailyQuestType != DailyQuestType.DailyQuest)
                .ToList();

            foreach (var quest in visibleQuests)
                DailyQuests.Add(new DailyQuestViewModel(quest));

            // Locked slots fill from the visible count up to one fewer than MaxDailyQuests. For
            // example, with a maximum of 5 and 2 visible quests, i takes the values 2 and 3,
            // giving two locked panels with the unlock levels for slots 2 and 3. If the visible
            // count already reaches MaxDailyQuests - 1, no locked panels are added.
            for (int i = visibleQuests.Count; i < Generator.MaxDailyQuests - 1; i++)
                DailyQuests.Add(new LockedDailyQuestViewModel(Generator.SlotUnlockLevel(i)));

            // First throws InvalidOperationException when no quest of type DailyQuest exists, so
            // Start depends on the quest logic always holding one.
            BackpackQuest = LogicQuests.DailyQuests.Quests.First(quest => quest.DailyQuestType == DailyQuestType.DailyQuest);
            RefreshBackpackView();

            // The cast to float avoids integer division; 3 done of 4 gives 0.75 rather than 0.
            BackpackInitialized((float) BackpackQuest.IterationsDone / BackpackQuest.IterationsGoal);
        }

        private void OnDailyQuestReplaced(DailyQuest oldOne, DailyQuest newOne)
        {
            // Each panel decides for itself whether the replaced quest concerns it.
            foreach (IDailyQuestPanelViewModel item in DailyQuests)
                item.OnDailyQuestReplaced(oldOne, newOne);
        }

        private void RefreshBackpackView()
        {
            BackpackProgress = $"{BackpackQuest.IterationsDone}/{BackpackQuest.IterationsGoal}";
        }

        /// <summary>
        /// Any claim refreshes from BackpackQuest's own counters, not from the claimed quest passed
        /// in, so the text and fraction always describe the backpack.
        /// </summary>
        private void OnDailyQuestClaimed(DailyQuest dailyQuest)
        {
            RefreshBackpackView();
            BackpackRefreshed((float)BackpackQuest.IterationsDone / BackpackQuest.IterationsGoal);
        }

        [Binding]
        public void TryClaimBackpack()
        {
            // The null check covers calls made before Start has assigned the backpack quest.
            if (BackpackQuest == null)
                return;
            
            // A completed backpack raises OpenBackpack, which DailyQuestsWindow uses to start its
            // fade-out; otherwise CantOpenBackpack is raised so the view can react.
            if (BackpackQuest.Completed)
                OpenBackpack(BackpackQuest);
            else
                CantOpenBackpack();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The ?. skips removal when a signal was never injected.
            QuestClaimed?.RemoveListener(OnDailyQuestClaimed);
            DailyQuestReplaced?.RemoveListener(OnDailyQuestReplaced);
        }
    }
}
