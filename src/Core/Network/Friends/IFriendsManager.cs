using System;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Network.Friends
{
    /// <summary>
    /// The player's friends, followees and suggested players, kept in step with the server.
    /// </summary>
    public interface IFriendsManager
    {
        /// <summary>Number of followed players.</summary>
        int TotalFollowers { get; }

        bool CanAddMoreFollowers { get; }

        /// <summary>When the server's suggestions expire and the list is refreshed again.</summary>
        DateTime NextRefreshTime { get; }

        void Initialize();

        /// <summary>Hands out the list (SocialFriendsUpdated), from the cache or the server.</summary>
        void FriendsRequested();

        void Follow(Player player);

        Task Unfollow(Player player);
    }
}
