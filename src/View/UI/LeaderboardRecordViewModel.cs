/*
 * Holds one leaderboard row for data binding. Each bound property raises PropertyChanged only when
 * its value really changes, and the name passed must match the property for bound views to
 * refresh. FromRecord fills the row from a LeaderboardRecord and keeps that record, which backs
 * the id properties and is handed to SwitchRequested when SwitchToOwnersGym is invoked.
 */
using System;
using System.ComponentModel;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Social;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI
{
    [Binding]
    public class LeaderboardRecordViewModel : INotifyPropertyChanged
    {
        private string playerName;
        private int playerPlace;
        private int playerScore;
        private bool isMe;
        private Sprite avatar;

        private LeaderboardRecord record;

        [Binding]
        public string PlayerName
        {
            get { return playerName; }
            set
            {
                // Ordinal comparison, so a change in letter case alone still counts as a change.
                if (string.Equals(playerName, value, StringComparison.Ordinal)) return;
                playerName = value;
                OnPropertyChanged("PlayerName");
            }
        }

        [Binding]
        public int PlayerPlace
        {
            get { return playerPlace; }
            set
            {
                if (playerPlace == value) return;
                playerPlace = value;
                OnPropertyChanged("PlayerPlace");
            }
        }

        [Binding]
        public int PlayerScore
        {
            get { return playerScore; }
            set
            {
                if (playerScore == value) return;
                playerScore = value;
                OnPropertyChanged("PlayerScore");
            }
        }

        [Binding]
        public bool IsMe
        {
            get { return isMe; }
            set
            {
                if (isMe == value) return;
                isMe = value;
                OnPropertyChanged("IsMe");
            }
        }

        [Binding]
        public Sprite Avatar
        {
            get { return avatar; }
            set
            {
                if (Equals(avatar, value)) return;
                avatar = value;
                OnPropertyChanged("Avatar");
            }
        }

        public string NetworkId => record.networkId;
        public string ProfileId => record.profileId;
        public SocialNetworkType SocialNetwork => record.SocialNetwork;

        /// <summary>
        /// Starts with a no-op handler so SwitchToOwnersGym can raise it without a null check.
        /// </summary>
        public event Action<LeaderboardRecord> SwitchRequested = a => { };

        public static LeaderboardRecordViewModel FromRecord(LeaderboardRecord record, Sprite defaultAvatar, bool isMe)
        {
            // Values go through the setters before anyone can subscribe, so no notifications reach
            // a listener; the avatar starts as the given default.
            return new LeaderboardRecordViewModel
            {
                PlayerName = record.name,
                PlayerPlace = record.index,
                PlayerScore = record.score,
                IsMe = isMe,
                record = record,
                Avatar = defaultAvatar
            };
        }

        [Binding]
        public void SwitchToOwnersGym()
        {
            SwitchRequested(record);
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the call on the same handler list.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
