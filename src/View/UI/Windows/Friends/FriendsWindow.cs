/*
 * Connects the friends window to its view model. When opened without options it shows the Friends
 * tab. Otherwise it copies the given tab and scroll lock into the view model.
 */
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using Debug = GalraLio.Debug;

namespace GalraLio.MyGym.View.UI.Windows.Friends
{
	public class FriendsWindow : Window<FriendsWindowViewModel, FriendWindowOptions>
	{
		public override WindowType Type
		{
			get { return new FriendsList(); }
		}

		protected override FriendWindowOptions DefaultOptions
		{
			get { return new FriendWindowOptions{ Category = FriendsTabType.Friends }; }
		}

		protected override void ParseOptions( FriendWindowOptions options )
		{
			Debug.Log( $"Parsing optins...{options.Category}" );
			// Setting the tab as an int makes the view model look up and prepare the matching
			// category.
			ViewModel.CurrentTab = (int)options.Category;
			ViewModel.ScrollLocked = options.LockScroll;
		}
	}
}
