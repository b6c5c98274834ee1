/*
 * Numbers the tabs of the friends window, with Unknown placed at 3 after the three tabs.
 */
namespace GalraLio.MyGym.View.UI.Windows.Friends
{
    public enum FriendsTabType
    {
        Friends = 0,

        Followers = 1,

        FindFriends = 2,

        Unknown = 3
    }
}
