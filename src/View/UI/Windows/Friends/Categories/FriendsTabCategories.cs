/*
 * Defines the friends window tabs. Each category picks the player type it shows, supplies a title
 * and status line, and configures the shared FriendsWindowViewModel when shown. PrepareWindow
 * filters the window's full friend list down to the category's type, resets the connection,
 * loading and empty-state flags, and then calls OnCategoryShown. Subclasses override that hook to
 * set the flags for their own empty or disconnected cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Social.Networks;
using GalraLio.MyGym.Data;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Friends.Categories
{
    public abstract class FriendsTabCategory
    {
        protected FriendsWindowViewModel Window;
        public abstract FriendsTabType Type { get; }
        public abstract string Title { get; }
        public abstract string StatusLine { get; }
        protected abstract PlayerType VisibleType { get; }

        public FriendsTabCategory(FriendsWindowViewModel friendsWindowViewModel)
        {
            Window = friendsWindowViewModel;
        }

        /// <summary>
        /// Returns a new list of the players whose Type equals VisibleType; an empty input gives an
        /// empty list.
        /// </summary>
        public List<FriendViewModel> Filter(List<FriendViewModel> friends)
        {
            return friends.Where((model => model.Player.Type == VisibleType)).ToList();
        }

        public virtual void PrepareWindow()
        {
            Window.RefreshVisibleItems(Filter(Window.AllFriends));
            // The flags are reset before OnCategoryShown, so every tab starts from the same state
            // and only the override can turn on an empty-state or disconnected message.
            Window.IsFacebookConnected = true;
            Window.IsLoading = false;
            Window.NoFollowersYet = false;
            Window.NoMoreFriendSuggestions = false;
            OnCategoryShown();
        }

        protected virtual void OnCategoryShown() { }
    }

    public class FriendsCategory : FriendsTabCategory
    {
        public FriendsCategory(FriendsWindowViewModel friendsWindowViewModel) : base(friendsWindowViewModel)
        {
        }

        public override FriendsTabType Type => FriendsTabType.Friends;
        public override string Title => Loc.Get("idFriendsHeader");
        public override string StatusLine => string.Empty;
        protected override PlayerType VisibleType => PlayerType.Friend;
        protected override void OnCategoryShown()
        {
            Debug.LogWarning($"Opening window with friends, fb state {Window.SocialManager.Get<FacebookNetwork>().State}");
            // The tab counts as connected when the internet is unavailable, outside main mode, or
            // when Facebook is logged in and synced. It shows as not connected only in an online,
            // main-mode session without a synced Facebook login.
            Window.IsFacebookConnected = Window.InternetUnavailable || !Window.Game.IsInMainMode || Window.SocialManager.Get<FacebookNetwork>().State == SocialNetworkState.LoggedInAndSynced;
        }
    }

    public class FollowersCategory : FriendsTabCategory
    {
        public FollowersCategory(FriendsWindowViewModel friendsWindowViewModel) : base(friendsWindowViewModel)
        {
        }

        public override FriendsTabType Type => FriendsTabType.Followers;
        public override string Title => Loc.Get("idFollowers");
        /// <summary>
        /// Counts the followees among all friends against the limit; for example, 3 followees with
        /// a limit of 20 reads "3/20".
        /// </summary>
        public override string StatusLine => $"{Window.AllFriends.Count(model => model.Player.Type == PlayerType.Followee)}/{Window.Constraints.FollowersLimit}";
        protected override PlayerType VisibleType => PlayerType.Followee;

        protected override void OnCategoryShown()
        {
            if (Window.AllFriends.Count(model => model.Player.Type == PlayerType.Followee) == 0)
            {
                Window.NoFollowersYet = true;
            }
        }
    }

    public class FindFriendsCategory : FriendsTabCategory
    {
        public FindFriendsCategory(FriendsWindowViewModel friendsWindowViewModel) : base(friendsWindowViewModel)
        {
        }

        public override FriendsTabType Type => FriendsTabType.FindFriends;
        public override string Title => Loc.Get("idFindFriends");
        public override string StatusLine
        {
            get
            {
                var nextTime = Window.FriendsManager.NextRefreshTime;
                // Once the refresh time has passed, the line shows "..." until NextRefreshTime
                // moves forward; before that, the localized label is followed by the remaining
                // time.
                if (nextTime < DateTime.UtcNow)
                {
                    return "...";
                }

                return $"{Loc.Get("sportAgencyRefresh")} {PrintHelper.ToShortTimeString(nextTime - DateTime.UtcNow)}";
            }
        }

        protected override PlayerType VisibleType => PlayerType.Stranger;

        protected override void OnCategoryShown()
        {
            if (Window.AllFriends.Count(model => model.Player.Type == PlayerType.Stranger) == 0)
            {
                Window.NoMoreFriendSuggestions = true;
            }
        }
    }
}
