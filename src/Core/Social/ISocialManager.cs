using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.Social.Networks;

namespace GalraLio.MyGym.Core.Social
{
    /// <summary>
    /// The social networks the player can sign in with, looked up by class or by type.
    /// </summary>
    public interface ISocialManager
    {
        bool IsInitialized { get; }

        SocialNetwork Get<T>() where T : SocialNetwork;

        SocialNetwork Get(SocialNetworkType type);

        /// <summary>
        /// The networks matching the rule; by default only those signed in and synced.
        /// </summary>
        List<SocialNetwork> GetAll(Predicate<SocialNetwork> rule, bool onlyLoggedIn = true);

        void SignOutEveryWhere();
    }
}
