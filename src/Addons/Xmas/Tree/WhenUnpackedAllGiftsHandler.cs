  /*
   * State once every gift is unpacked, with no icon. A tap opens the Merry Christmas window with
   * no options.
   */
  using GalraLio.MyGym.View.UI.WindowTypes;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenUnpackedAllGiftsHandler : TreeHandler
	{
		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.NoIcon;

		public override void TapOnTree()
		{
			WindowRequestSignal.Dispatch(new ChristmasMerryChristmas(), null);
		}
	}
  }
