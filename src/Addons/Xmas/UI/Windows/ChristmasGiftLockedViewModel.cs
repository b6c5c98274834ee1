/*
 * Bindable state for the locked-gift window, which shows either a countdown to a start time or a
 * required level. Each setter returns early when the value is unchanged, so repeated assignments
 * raise no notifications. Derived strings are rebuilt on every read: LockText from UnlockLevel,
 * and TimeLeft from StartTime minus the local clock.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    [UnityWeld.Binding.Binding]
    public class ChristmasGiftLockedViewModel : WindowViewModel
    {
        private IDateTime _dateTime;
        private bool _showTimer;
        private bool _showLockedByLevel;
        private int _unlockLevel;
        private DateTime _startTime;

        [Inject]
        public IDateTime DateTime
        {
            get { return _dateTime; }
            set
            {
                if (Equals(_dateTime, value))
                {
                    return;
                }

                _dateTime = value;
                OnPropertyChanged(nameof(DateTime));
            }
        }

        [UnityWeld.Binding.Binding]
        public bool ShowTimer
        {
            get { return _showTimer; }
            set
            {
                if (_showTimer == value)
                {
                    return;
                }

                _showTimer = value;
                OnPropertyChanged(nameof(ShowTimer));
            }
        }

        [UnityWeld.Binding.Binding]
        public bool ShowLockedByLevel
        {
            get { return _showLockedByLevel; }
            set
            {
                if (_showLockedByLevel == value)
                {
                    return;
                }

                _showLockedByLevel = value;
                OnPropertyChanged(nameof(ShowLockedByLevel));
            }
        }


        [UnityWeld.Binding.Binding]
        public string LockText
        {
            // For UnlockLevel 6 this returns Loc.Get("XmasUnlockLvl", 6).
            get { return Loc.Get("XmasUnlockLvl", UnlockLevel); }
        }

        [UnityWeld.Binding.Binding]
        public string TimeLeft
        {
            // This reads System.DateTime.Now directly, not the injected IDateTime. Change
            // notification for TimeLeft is raised only when StartTime changes, not as time passes.
            get { return PrintHelper.GetTimeString(StartTime - System.DateTime.Now); }
        }

        public int UnlockLevel
        {
            get { return _unlockLevel; }
            set
            {
                if (_unlockLevel == value)
                {
                    return;
                }

                _unlockLevel = value;
                // LockText is derived from UnlockLevel, so its binding is notified here as well.
                OnPropertyChanged(nameof(LockText));
                OnPropertyChanged(nameof(UnlockLevel));
            }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (EqualityComparer<DateTime>.Default.Equals(_startTime, value))
                {
                    return;
                }

                _startTime = value;
                // TimeLeft is derived from StartTime, so its binding is notified here as well.
                OnPropertyChanged(nameof(TimeLeft));
                OnPropertyChanged(nameof(StartTime));
            }
        }
    }
}
