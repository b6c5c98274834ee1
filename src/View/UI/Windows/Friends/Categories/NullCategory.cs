/*
 * Acts as the do-nothing tab category: it has no owner, reports the Unknown tab type, shows empty
 * title and status text, and preparing the window does nothing.
 */
using GalraLio.MyGym.Core.Network.Friends;

namespace GalraLio.MyGym.View.UI.Windows.Friends.Categories
{
	public class NullCategory : FriendsTabCategory
	{
		public NullCategory()
			: base( null )
		{

		}

		public override FriendsTabType Type
		{
			get { return FriendsTabType.Unknown; }
		}

		public override string Title
		{
			get { return string.Empty; }
		}

		public override string StatusLine
		{
			get { return string.Empty; }
		}

		protected override PlayerType VisibleType { get; }

		public override void PrepareWindow()
		{

		}
	}
}
