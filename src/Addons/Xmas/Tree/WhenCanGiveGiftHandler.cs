  /*
   * Friend-gym state showing the can-give icon. A tap spawns a gift on the tree and tells the
   * provider, which switches to the cannot-give state and notifies the server.
   */
  using GalraLio.MyGym.View.UI.WindowTypes;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenCanGiveGiftHandler : TreeHandler
	{
		private FriendTreeHandlerProvider handlerProvider;

		public WhenCanGiveGiftHandler(FriendTreeHandlerProvider treeHandlerProvider)
		{
			handlerProvider = treeHandlerProvider;
		}

		public override void TapOnTree()
		{
			TreeView.GiveFriendGift();
			handlerProvider.OnGiftGiven();
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.CanGiveGift;
	}
  }
