  /*
   * State before the event starts, shown with the timer icon. A tap opens the locked-gifts window
   * with the event start time, which is fixed when the provider builds the handler.
   */
  using System;
  using GalraLio.MyGym.Addons.Xmas.UI.Windows;
  using GalraLio.MyGym.View.UI.WindowTypes;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenEventIsNotYetStartedHandler : TreeHandler
	{
		/// <summary>
		/// Not part of equality, so a changed start time does not replace a handler already in use.
		/// </summary>
		private readonly DateTime startTime;

		public WhenEventIsNotYetStartedHandler(DateTime startTime)
		{
			this.startTime = startTime;
		}

		public override void TapOnTree()
		{
			WindowRequestSignal.Dispatch(new ChristmasGiftsLocked(),
				new ChristmasGiftLockedWindowOptions {TimeLock = startTime});
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.WithTimer;
	}
  }
