  /*
   * Friend-gym state with the cannot-give icon. A tap opens the gifts warning window with the
   * reason that a gift was already given to this friend.
   */
  using GalraLio.MyGym.Addons.Xmas.UI.Windows;
  using GalraLio.MyGym.View.UI.WindowTypes;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenCanNotGiveGiftHandler : TreeHandler
	{
		public override void TapOnTree()
		{
			WindowRequestSignal.Dispatch(new ChristmasGiftsWarning(),
				new ChristmasGiftWarningWindowOptions{Reason = WarningReason.AlreadyGivenToThisFriend});
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.CanNotGiveGift;
	}
  }
