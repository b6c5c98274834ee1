  /*
   * State for a player below the minimum level, with no icon. A tap opens the locked-gifts window
   * with the required level.
   */
  using GalraLio.MyGym.Addons.Xmas.UI.Windows;
  using GalraLio.MyGym.View.UI.WindowTypes;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenLevelIsTooLow : TreeHandler
	{
		/// <summary>
		/// Holds the required minimum level, not the player's own level.
		/// </summary>
		private readonly int level;

		public WhenLevelIsTooLow(int level)
		{
			this.level = level;
		}

		public override void TapOnTree()
		{
			WindowRequestSignal.Dispatch(new ChristmasGiftsLocked(),
				new ChristmasGiftLockedWindowOptions {LevelLock = level});
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.NoIcon;
	}
  }
