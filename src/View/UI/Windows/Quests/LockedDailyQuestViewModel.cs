/*
 * View model for a daily-quest slot the player can't use yet. It exposes only the level needed to
 * unlock the slot, which the constructor sets, and raises PropertyChanged when that level changes.
 */
using System.ComponentModel;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    [Binding]
    public class LockedDailyQuestViewModel : IDailyQuestPanelViewModel, INotifyPropertyChanged
    {
        private int levelNeeded;

        [Binding] public int LevelNeeded
        {
            get { return levelNeeded; }
            set
            {
                if (levelNeeded == value)
                    return;
                levelNeeded = value;
                OnPropertyChanged(nameof(LevelNeeded));
            }
        }

        public LockedDailyQuestViewModel(int levelNeeded)
        {
            LevelNeeded = levelNeeded;
        }

        /// <summary>
        /// Replacing a quest doesn't affect the locked view, so this handler does nothing.
        /// </summary>
        public void OnDailyQuestReplaced(DailyQuest oldOne, DailyQuest newOne)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
