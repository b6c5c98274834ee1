/*
 * Defines the social user record and the common base for social network integrations.
 * SocialNetwork keeps a State value and drives LoginAndSync: after consent it logs in, fetches
 * user data and asks the server whether that social id is linked. It then links the id, accepts
 * it, or hands a remote save to the conflict solver. Subclasses supply login, user data and
 * optional friends, scores and achievements. Only a completed sync reaches LoggedInAndSynced,
 * dispatches the state signal and, when supported, uploads friend ids.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Network.Requests.Social;
using GalraLio.MyGym.Logic.Core.Saves.Conflicts;

namespace GalraLio.MyGym.Core.Social.Networks
{
    /// <summary>
    /// Holds a social user's id, display name and optional picture. The picture stays null unless
    /// the four-argument constructor is used.
    /// </summary>
    public class UserData
    {
        public string userId;
        public string name;
        public UnityEngine.Texture2D picture;

        public UserData(string userID)
        {
            this.userId = userID;
            this.name = string.Empty;
        }
        
        public UserData(string userID, string name)
        {
            this.userId = userID;
            this.name = name;
        }

        public UserData(string userID, string name, string email, UnityEngine.Texture2D picture)
        {
            this.userId = userID;
            this.name = name;
            this.picture = picture;
        }
    
        public override string ToString()
        {
            return string.Format("UserID: {0}, Name: '{1}'", userId, name);
        }
    }
    
    public abstract class SocialNetwork
    {
        public abstract SocialNetworkType Type { get; }

        /// <summary>
        /// These services are set by property injection rather than through a constructor, so they
        /// are null until the container has injected this instance.
        /// </summary>
        [Inject]
        public GalraLio.MyGym.Core.Network.IServerApi ServerApi { get; set; }
        
        [Inject]
        public GalraLio.MyGym.Logic.Core.Saves.LocallySavedData LocallySavedData { get; set; }
        
        [Inject]
        public GalraLio.MyGym.Logic.Core.Saves.Conflicts.ISocialConflictSolver SocialConflictSolver { get; set; }

        [Inject]
        public GalraLio.MyGym.Core.Strange.Signals.SocialNetworkStateChanged SocialNetworkStateChanged { get; set; }

        [Inject]
        public GalraLio.MyGym.Core.Strange.Signals.FriendsExpired FriendsExpired { get; set; }

        public SocialNetworkState State { get; protected set; }

        public virtual bool SupportsFriends
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportsAchievements
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportsScores
        {
            get
            {
                return false;
            }
        }

        public virtual bool LoginAsynchronously
        {
            get
            {
                return false;
            }
        }
        
        public virtual bool AutoLogin
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A true result from InitializeInternalAsync moves State to LoggedOut. A false result
        /// leaves State unchanged.
        /// </summary>
        public async Task<bool> InitializeAsync()
        {
            bool cancel = await InitializeInternalAsync();
            if (cancel)
            {
                State = SocialNetworkState.LoggedOut;
            }

            return cancel;
        }

        protected virtual async Task<bool> InitializeInternalAsync()
        {
            return await Task.FromResult(true);
        }
        
        protected abstract Task<bool> TryLoginAsync();
        
        public virtual async Task<bool> NeedRelogin(Logic.PlayerProfile.IPlayerProfileManager profile)
        {
            return await Task.FromResult(false);
        }

        public abstract Task<UserData> GetUserDataAsync();

        /// <summary>
        /// The base versions throw, so callers must check SupportsFriends, SupportsScores or
        /// SupportsAchievements first. TrySyncFriends checks SupportsFriends before it calls
        /// GetFriends.
        /// </summary>
        public virtual Task<UserData[]> GetFriends()
        {
            throw new Exception(string.Format("Social Network {0} does not support Friends", Type));
        }

        public virtual void ReportScore(long score, string leaderboardId)
        {
            throw new Exception(string.Format("Social Network {0} does not support Achievements", Type));
        }

        public virtual void ReportAchievement(string achievementId, float progressPercents)
        {
            throw new Exception(string.Format("Social Network {0} does not support Achievements", Type));
        }

        public async Task LoginAndSync(Legal.IUserLegal userLegal)
        {
            UnityEngine.Debug.Log($"Trying to login to {Type}");

            // First let's get user's consent to use his personal data for profile
            var hasAgreedWithPolicies = await userLegal.TryGetConsentToProcessPersonalDataAsync();
            // Returns without changing State if consent is refused. State is set to Syncing right
            // after this check, with no await in between, so a second call arriving later sees
            // Syncing and returns.
            if (!hasAgreedWithPolicies || State == SocialNetworkState.Syncing)
            {
                return;
            }

            State = SocialNetworkState.Syncing;
            bool result = await TryLoginAsync();

            if (!result)
            {
                UnityEngine.Debug.LogWarning($"Failed to login to {Type}, aborting");
                State = SocialNetworkState.LoggedOut;
                return;
            }
            
            UnityEngine.Debug.LogWarning($"Social ({Type}): login successful, fetching user data");

            UserData userData = await GetUserDataAsync();
            if (userData == null)
            {
                UnityEngine.Debug.LogWarning("Social: error during fetching user data, aborting");
                State = SocialNetworkState.LoggedOut;
                return;
            }
            
            var socialId = userData.userId;
            var apiResponse = await ServerApi.GetSocialStatus(Type, socialId, false);
            // Failures after a successful login leave State at LoggedIn: the user is signed in to
            // the network but the profile is not synced, and no state signal is dispatched.
            if (!apiResponse.IsOk)
            {
                UnityEngine.Debug.LogWarning($"Failed to sync {Type} with server, aborting");
                State = SocialNetworkState.LoggedIn;
                return;
            }
            
            var socialMetadata = apiResponse.Result;
            // An unlinked social id is linked to the current profile. A linked id that matches the
            // local ProfileId needs no further work.
            if (!socialMetadata.IsLinked)
            {
                var postLinkResult = await ServerApi.LinkSocialNetworkAsync(Type, socialId, userData.name);
                if (postLinkResult.IsOk)
                {
                    CompleteSyncing();
                }
                else
                {
                    State = SocialNetworkState.LoggedIn;
                }
            }
            else
            {
                if (socialMetadata.Id == LocallySavedData.ProfileId)
                {
                    CompleteSyncing();
                }
                else
                {
                    UnityEngine.Debug.Log($"result ID: {socialMetadata.Id}, my ID: {LocallySavedData.ProfileId}");
                    
                    // Profiles are different, resolving conflict
                    // We are taking a snapshot of current profile
                    // and trying to load snapshot of remote profile
                    
                    var saveResponse = await ServerApi.GetSocialStatus(Type, socialId, true);
                    // The second GetSocialStatus call passes true, and its result supplies RawSave
                    // to the conflict solver. If the solver returns false, State is left at
                    // LoggedIn and the sync does not complete.
                    if (!saveResponse.IsOk)
                    {
                        UnityEngine.Debug.LogWarning($"Failed to fetch {Type} save from server, aborting");
                        State = SocialNetworkState.LoggedIn;
                        return;
                    }
                    if (!await SocialConflictSolver.SolveSocialConflict(Type, saveResponse.Result.RawSave, socialId))
                    {
                        State = SocialNetworkState.LoggedIn;
                        return;
                    }

                    CompleteSyncing();
                }
            }
        }

        /// <summary>
        /// Sets the synced state and dispatches SocialNetworkStateChanged. TrySyncFriends is
        /// started but not awaited, so the signal goes out before the friends upload finishes.
        /// </summary>
        void CompleteSyncing()
        {
            State = SocialNetworkState.LoggedInAndSynced;
            TrySyncFriends();
            SocialNetworkStateChanged.Dispatch(Type, State);
        }
        
        /// <summary>
        /// Runs as async void, so its errors are not returned to CompleteSyncing. FriendsExpired is
        /// dispatched only when the server accepts the posted list of friend user ids.
        /// </summary>
        async void TrySyncFriends()
        {
            if (!SupportsFriends)
            {
                return;
            }

            var friends = await GetFriends();
            var response = await ServerApi.PostFriends(Type, friends
                .Select(data => data.userId)
                .ToList());

            if (response.IsOk)
            {
                UnityEngine.Debug.Log("Social Networks: friends sync complete");
                FriendsExpired.Dispatch();
            }
        }

        /// <summary>
        /// Does nothing by default and does not change State.
        /// </summary>
        public virtual void SignOut()
        {
            
        }
    }
}
