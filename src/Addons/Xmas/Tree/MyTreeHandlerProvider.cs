  /*
   * Picks the tree handler for the player's own gym from the event timeline, the player's level
   * and the gift state. The checks run in a fixed order and the first match wins: before start,
   * after end, level too low, then the collecting period, then the unpacking period.
   */
  using System.Linq;
  using GalraLio.MyGym.Logic.PlayerProfile;
  using GalraLio.MyGym.Logic.Tutorial;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class MyTreeHandlerProvider : TreeHandlerProvider
	{
		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }
		[Inject]
		public LogicTutorial LogicTutorial { get; set; }

		/// <summary>
		/// A new handler is built on every call. TreeView compares handlers by type, so this does
		/// not rebuild the icon on each poll.
		/// </summary>
		public override TreeHandler GetHandler()
		{
			if(!Timeline.IsEventStarted)
				return new WhenEventIsNotYetStartedHandler(Timeline.Config.StartOfChristmasEvent);

			if (Timeline.IsEventEnded)
				return new WhenEventIsOverHandler();

			// Example: with a minimum of 5, level 4 is locked and level 5 goes on to the next
			// check.
			if (PlayerProfile.level < XmasConfig.MinLevelToParticipate)
				return new WhenLevelIsTooLow(XmasConfig.MinLevelToParticipate);

			if (Timeline.ItsTimeToReceiveGifts)
			{
				var hasGiftsLeft = XmasLogic.GetAvailableGifts().Any();

				if (hasGiftsLeft)
					return new WhenGiftsAreReadyToBeCollectedHandler();

				return new WhenEventStartedButNoGiftsToCollectHandler();
			}

			if (Timeline.ItsTimeToUnpackGifts)
			{
				var giftsToUnpack = XmasLogic.PlayerHasSomeGiftsToUnpack;

				if (giftsToUnpack)
					return new WhenGiftsShouldBeUnpackedHandler();

				return new WhenUnpackedAllGiftsHandler();
			}

			// When the event has started and not ended but neither period applies, it is treated
			// as over, with no icon.
			return new WhenEventIsOverHandler();
		}
	}
  }
