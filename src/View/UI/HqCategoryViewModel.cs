/*
 * Bindable view model for one HQ category button. It exposes its lock state and a localized unlock
 * caption, and on click raises ClickAction with the window chosen in the inspector. A change to
 * the lock key or to the level also raises a change for UnlockString, because that text is built
 * from both.
 */
using System;
using System.ComponentModel;
using GalraLio.MyGym.Data;
using GalraLio.Shared.Utils;
using GalraLio.Shared.Utils.TypeProperty;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI
{
    [Binding]
    public class HqCategoryViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        [SerializeField, TypeSelect(typeof(WindowType))]
        string windowToOpen;

        /// <summary>
        /// Builds a new WindowType instance from the stored type name on each read.
        /// </summary>
        public WindowType WindowToOpen => TypeHelper.CreateInstanceOf<WindowType>(windowToOpen);

        public event Action<WindowType> ClickAction;

        bool _isLocked;

        [Binding]
        public bool IsLocked { get { return _isLocked;} set
        {
            if (_isLocked == value)
                return;

            _isLocked = value;
            OnPropertyChanged(nameof(IsLocked));
        } }

        /// <summary>
        /// Joins the localized text and the level with a space. For example, the default key with
        /// level 5 gives Loc.Get("leaderboardUnlockAt") followed by " 5". An empty or null key
        /// gives an empty string.
        /// </summary>
        [Binding]
        public string UnlockString => !string.IsNullOrEmpty(LockedTextLocKey)
                                              ? $"{Loc.Get(LockedTextLocKey)} {UnlockLevel}"
                                              : string.Empty;

        int         _unlockLevel;

        public int UnlockLevel
        {
            get
            {
                return _unlockLevel;
            }
            set
            {
                if(_unlockLevel == value)
                    return;

                _unlockLevel = value;
                OnPropertyChanged(nameof(UnlockString));
                OnPropertyChanged(nameof(UnlockLevel));
            }
        }

        private string _lockedTextLocKey = "leaderboardUnlockAt";

        public string LockedTextLocKey
        {
            get { return _lockedTextLocKey; }
            set
            {
                if (string.Equals(_lockedTextLocKey, value))
                    return;

                _lockedTextLocKey = value;
                OnPropertyChanged(nameof(UnlockString));
                OnPropertyChanged(nameof(LockedTextLocKey));
            }
        }

        [Binding]
        public void OnClickAction()
        {
            // With no subscribers the click is ignored.
            if (ClickAction == null)
                return;

            ClickAction.Invoke(WindowToOpen);
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;

            if (handler == null)
                return;

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
