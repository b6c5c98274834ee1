/*
 * Drives a leaderboard window bound through UnityWeld. Paging, switching between friends and
 * everyone, and jumping to the player all call Load, which asks the injected Leaderboards service
 * for a page starting at a given place. The reply arrives later through LeaderboardUpdatedSignal,
 * which Start subscribes to UpdateLeaderboard. That handler rebuilds the record list, the player's
 * own record and the paging state, then starts avatar fetches. IsLoading blocks a second request
 * until any reply arrives, and centerAfterLoad carries the centering choice from the request to
 * its reply.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Leaderboards;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI
{
    [Binding]
    public class LeaderboardWindowViewModel : WindowViewModel
    {
        /// <summary>
        /// Identifier sent with every request to Leaderboards.RequestLeaderboard, set in the
        /// editor.
        /// </summary>
        [SerializeField, EditorAssigned] private string leaderboardId = "fitpoints";

        private AvatarLoader                             avatarLoader;
        /// <summary>
        /// Set by Start so that its subscription runs once, even when Load calls Start before Unity
        /// does.
        /// </summary>
        private bool                                     awaken             = false;
        private bool                                     isLoading          = false;
        private bool                                     isNotConnectedToSocialNetwork = false;
        private bool                                     isFriendsOnly      = false;
        private int                                      firstPlace         = 0;
        private bool                                     hasMoreRecordsDown = false;
        /// <summary>
        /// Both start as empty models so bindings see non-null values before the first reply.
        /// </summary>
        private LeaderboardRecordViewModel               myRecord           = new LeaderboardRecordViewModel();
        private ObservableList<LeaderboardRecordViewModel> allRecords       = new ObservableList<LeaderboardRecordViewModel>();
        /// <summary>
        /// Kept from the latest Load and read by UpdateLeaderboard to decide on centering;
        /// ReloadThis reuses it, so a reload keeps the earlier choice.
        /// </summary>
        private bool                                     centerAfterLoad    = false;
        private float                                    scrollPosition;


        [Inject]
        public AvatarLoader AvatarLoader
        {
            get { return avatarLoader; }
            set
            {
                if(Equals(avatarLoader, value)) return;
                avatarLoader = value;
                OnPropertyChanged(nameof(AvatarLoader));
            }
        }

        [Binding]
        public bool ErrorHappened
        {
            get => _errorHappened;
            set
            {
                if(_errorHappened == value) return;
                _errorHappened = value;
                OnPropertyChanged(nameof(ErrorHappened));
            }
        }

        [Binding]
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if(isLoading == value) return;
                isLoading = value;
                // MaySwitchToFriends and MaySwitchToGlobal are computed from this value, so their
                // bindings are told to refresh too.
                OnPropertyChanged(nameof(MaySwitchToFriends));
                OnPropertyChanged(nameof(MaySwitchToGlobal));
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        [Binding]
        public bool IsNotConnectedToSocialNetwork
        {
            get => isNotConnectedToSocialNetwork;
            set
            {
                if(isNotConnectedToSocialNetwork == value) return;
                isNotConnectedToSocialNetwork = value;
                OnPropertyChanged(nameof(IsNotConnectedToSocialNetwork));
            }
        }

        [Binding]
        public bool IsFriendsOnly
        {
            get => isFriendsOnly;
            set
            {
                if(isFriendsOnly == value) return;
                isFriendsOnly = value;
                OnPropertyChanged(nameof(MaySwitchToFriends));
                OnPropertyChanged(nameof(MaySwitchToGlobal));
                OnPropertyChanged(nameof(IsFriendsOnly));
            }
        }

        [Binding]
        public int FirstPlace
        {
            get => firstPlace;
            set
            {
                if(firstPlace == value) return;
                firstPlace = value;
                // All paging properties below are computed from FirstPlace, so each gets its own
                // change notice.
                OnPropertyChanged(nameof(HasMoreRecordsUp));
                OnPropertyChanged(nameof(PreviousBatchFirstPlace));
                OnPropertyChanged(nameof(PreviousBatchLastPlace));
                OnPropertyChanged(nameof(NextBatchFirstPlace));
                OnPropertyChanged(nameof(NextBatchLastPlace));
                OnPropertyChanged(nameof(FirstPlace));
            }
        }

        [Binding]
        public bool HasMoreRecordsDown
        {
            get => hasMoreRecordsDown;
            set
            {
                if(hasMoreRecordsDown == value) return;
                hasMoreRecordsDown = value;
                OnPropertyChanged(nameof(HasMoreRecordsDown));
            }
        }

        /// <summary>
        /// Place 1 is the top, so nothing lies above a page that starts there.
        /// </summary>
        [Binding]
        public bool HasMoreRecordsUp => FirstPlace > 1;

        [Binding]
        public bool MaySwitchToFriends => !IsLoading && !IsFriendsOnly;

        [Binding]
        public bool MaySwitchToGlobal => !IsLoading && IsFriendsOnly;

        [Binding]
        public LeaderboardRecordViewModel MyRecord
        {
            get => myRecord;
            set
            {
                if(Equals(myRecord, value)) return;
                myRecord = value;
                OnPropertyChanged(nameof(MyRecord));
            }
        }

        [Binding]
        public ObservableList<LeaderboardRecordViewModel> AllRecords
        {
            get => allRecords;
            set
            {
                if(Equals(allRecords, value)) return;
                allRecords = value;
                OnPropertyChanged(nameof(AllRecords));
            }
        }

        /// <summary>
        /// Pages are 20 places long: for FirstPlace 41 the previous page is places 21 to 40 and the
        /// next is 61 to 80.
        /// </summary>
        [Binding]
        public int PreviousBatchFirstPlace => FirstPlace - 20;

        [Binding]
        public int PreviousBatchLastPlace => FirstPlace - 1;

        [Binding]
        public int NextBatchFirstPlace => FirstPlace + 20;

        [Binding]
        public int NextBatchLastPlace => FirstPlace + 20 + 19;

        [Binding]
        public float ScrollPosition
        {
            get => scrollPosition;
            set
            {
                if(scrollPosition == value) return;
                scrollPosition = value;
                OnPropertyChanged(nameof(ScrollPosition));
            }
        }


        [Binding] public void LoadNext20()
        {
            // False when the last reply reported no records past this page.
            if(!HasMoreRecordsDown) return;
            Load(NextBatchFirstPlace, IsFriendsOnly);
            // Reset at once, before the reply arrives, to the opposite end from the one LoadPrev20
            // uses.
            ScrollPosition = 0f;
        }

        [Binding]
        public void LoadPrev20()
        {
            if(!HasMoreRecordsUp) return;
            Load(PreviousBatchFirstPlace, IsFriendsOnly);
            ScrollPosition = 1f;
        }

        [Binding]
        public void ReloadThis()
        {
            // Same page, same list mode and same centering as the last request.
            Load(FirstPlace, IsFriendsOnly, centerAfterLoad);
        }

        [Binding] public void SwitchToFriends()
        {
            // Switching lists always restarts from place 1 with centering off.
            Load(1, true);
        }

        [Binding] public void SwitchToEveryone()
        {
            Load(1, false);
        }

        [Binding]
        public void LoadTopOfSelected()
        {
            Load(1, IsFriendsOnly);
        }

        [Binding]
        public void LoadAroundPlayer()
        {
            // Starts 10 places above the player so the player lands mid-page: place 57 requests
            // from 47, and the reply sets ScrollPosition to 0.5.
            Load(MyRecord.PlayerPlace - 10, IsFriendsOnly, true);
        }


        [Inject]
        public Leaderboards Leaderboards { get; set; }

        [Inject]
        public SwitchToAnotherGym SwitchToAnotherGym { get; set; }

        [Inject]
        public LeaderboardUpdatedSignal LeaderboardUpdatedSignal { get; set; }


        /// <summary>
        /// Handles each reply. A null reply flags an error and a not-connected reply flags that
        /// state; both leave the previous records on screen. Otherwise the list is replaced, null
        /// entries are dropped, and the entry whose profileId matches the player's is marked
        /// current.
        /// </summary>
        private void UpdateLeaderboard(LeaderboardData data)
        {
            // Cleared first so that any reply, even a failed one, lets Load send the next request.
            IsLoading = false;
            if(data == null)
            {
                ErrorHappened = true;
                return;
            }

            ErrorHappened = false;
            if(data.notConnectedToLeaderboard)
            {
                IsNotConnectedToSocialNetwork = true;
                return;
            }

            IsNotConnectedToSocialNetwork = false;
            var defaultAvatar = Icons.General.DefaultAvatar;
            AllRecords = new ObservableList<LeaderboardRecordViewModel>(data.records
                .Where(rec => rec != null)
                .Select(rec =>
                {
                    var isCurrent = false;
                    // Without a player record, no entry is marked current.
                    if(data.myRecord != null)
                    {
                        isCurrent = rec.profileId == data.myRecord.profileId;
                    }

                    return LeaderboardRecordViewModel.FromRecord(rec, defaultAvatar, isCurrent);
                }));

            // Falls back to LeaderboardRecord.Default when the reply has no player record, so
            // FromRecord always gets a record.
            MyRecord                 = LeaderboardRecordViewModel.FromRecord(data.myRecord ?? LeaderboardRecord.Default, defaultAvatar, true);
            FirstPlace               = data.firstIndex;
            HasMoreRecordsDown       = data.hasMoreRecords;
            IsFriendsOnly            = data.isFriendsOnly;
            if(centerAfterLoad)
            {
                ScrollPosition = 0.5f;
            }

            foreach(var model in AllRecords)
            {
                // The models are new on every reply, so each needs its own subscription to forward
                // gym switch requests.
                model.SwitchRequested += OnGymSwitchRequested;
            }

            // The player's entry may be fetched twice when it also appears in the list.
            RefreshAvatars(AllRecords.ToArray());
            RefreshAvatars(MyRecord);
        }

        /// <summary>
        /// Starts one avatar fetch per record and waits for none of them.
        /// </summary>
        private void RefreshAvatars(params LeaderboardRecordViewModel[] records)
        {
            foreach(var rec in records)
            {
                try
                {
                    OnAvatarLoaded(rec.SocialNetwork, rec.NetworkId, rec.ProfileId);
                }
                catch(Exception)
                {
                    Debug.LogError("Error while loading avatar");
                }
            }
        }

        /// <summary>
        /// Async void, so the caller resumes at the first await. Records are matched by profileId
        /// after the fetch completes, so the avatar reaches whichever models hold that profile
        /// then, including models from a newer page. A null avatar changes nothing.
        /// </summary>
        private async void OnAvatarLoaded(SocialNetworkType socialNetwork, string networkId, string profileId)
        {
            var avatar = await AvatarLoader.GetAvatarAsync(socialNetwork, networkId);
            if(avatar == null) return;
            var changedRecords = new System.Collections.Generic.List<LeaderboardRecordViewModel>();
            if(profileId == MyRecord.ProfileId) changedRecords.Add(MyRecord);
            changedRecords.AddRange(AllRecords.Where(model => model.ProfileId == profileId));
            foreach(var model in changedRecords)
            {
                model.Avatar = avatar;
            }
        }

        private bool _errorHappened;

        private void OnGymSwitchRequested(LeaderboardRecord record)
        {
            SwitchToAnotherGym.Dispatch(new Player(record));
        }

        /// <summary>
        /// Subscribes first if needed, then drops the call while a request is pending, and clears
        /// the not-connected state for the wait.
        /// </summary>
        private void Load(int firstPlace, bool friendsOnly, bool centerAfterLoad = false)
        {
            if(!awaken) Start();
            if(IsLoading) return;
            IsLoading                     = true;
            IsNotConnectedToSocialNetwork = false;
            this.Leaderboards.RequestLeaderboard(firstPlace, friendsOnly, this.leaderboardId);
            this.centerAfterLoad = centerAfterLoad;
        }

        protected override void Start()
        {
            // Without this guard, a Start after Load would add the handler twice and each reply
            // would be handled twice.
            if(awaken) return;
            awaken = true;
            base.Start();
            LeaderboardUpdatedSignal.AddListener(UpdateLeaderboard);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The ?. covers a signal that was never set.
            LeaderboardUpdatedSignal?.RemoveListener(UpdateLeaderboard);
        }
    }
}
