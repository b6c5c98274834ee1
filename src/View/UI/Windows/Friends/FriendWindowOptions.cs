/*
 * Options for opening the friends window: starting tab and scroll lock.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Friends
{
	public class FriendWindowOptions: IWindowOptions
	{
		public bool LockScroll { get; set; }
		public FriendsTabType Category { get; set; }
	}
}
