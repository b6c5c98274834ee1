  /*
   * State during the collecting period with nothing left to collect, shown with the simple icon. A
   * tap logs a warning and opens the gifts warning window with the not-yet-time-to-unpack reason.
   */
  using GalraLio.MyGym.Addons.Xmas.UI.Windows;
  using GalraLio.MyGym.View.UI.WindowTypes;
  using UnityEngine;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenEventStartedButNoGiftsToCollectHandler : TreeHandler
	{
		public override void TapOnTree()
		{
			Debug.LogWarning("WhenEventStartedButNoGiftsToCollectHandler");
			
			WindowRequestSignal.Dispatch(new ChristmasGiftsWarning(),
				new ChristmasGiftWarningWindowOptions {Reason = WarningReason.NotYetTimeToUnpack});
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.Simple;
	}
  }
