  /*
   * State with gifts still to unpack: the tree jumps and shows the unpack icon. A tap opens the
   * gift window with the number of gifts remaining, read at the time of the tap.
   */
  using GalraLio.MyGym.Addons.Xmas.UI.Windows;
  using GalraLio.MyGym.View.UI.WindowTypes;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenGiftsShouldBeUnpackedHandler : TreeHandler
	{
		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.GiftsReadyToBeUnpacked;

		public override bool TreeShouldJump => true;

		public override void TapOnTree()
		{
			WindowRequestSignal.Dispatch(new ChristmasGift(),
				new ChristmasGiftWindowOptions {GiftCount = XmasLogic.GiftsToUnpackRemaining});
		}
	}
  }
