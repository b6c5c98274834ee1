  /*
   * Chooses the tree behaviour on a friend's gym. It starts with a handler that shows no icon and
   * ignores taps. After injection it asks the server whether a gift may be given to the gym owner
   * and switches to the can-give or cannot-give handler; giving a gift switches it to cannot-give.
   */
  using GalraLio.MyGym.Logic.Rooms;
  using GalraLio.MyGym.Addons.Xmas.Network;
  using GalraLio.MyGym.Core.Network.Requests;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class FriendTreeHandlerProvider : TreeHandlerProvider
	{
		private TreeHandler currentHandler = new WhenNetworkStateUnkownHandler();
 
		[Inject]
		public IXmasServerApi ServerApi { get; set; }
		[Inject]
		public GymOwner GymOwner { get; set; }

		public override TreeHandler GetHandler()
		{
			return currentHandler;
		}

		[PostConstruct]
		public async void Init()
		{
			// Outside the gift-receiving period the server is not asked, and the unknown-state
			// handler stays.
			if (!Timeline.ItsTimeToReceiveGifts)
				return;

			var response = await ServerApi.CanGiveGiftToFriend(GymOwner.Owner);

			// A failed response, or any status other than the two handled, leaves the current
			// handler unchanged.
			if (response.IsOk)
			{
				switch (response.Result.CanGiveGift)
				{
					case CanGiveGiftStatus.CanGive:
						currentHandler = new WhenCanGiveGiftHandler(this);
						break;
					case CanGiveGiftStatus.AlreadyGivenToday:
						currentHandler = new WhenCanNotGiveGiftHandler();
						break;
				}
			}
		}

		public void OnGiftGiven()
		{
			// The handler is swapped before the server call, so the next TreeView poll shows the
			// cannot-give icon straight away. The call's result is not used here.
			currentHandler = new WhenCanNotGiveGiftHandler();
			ServerApi.GiveGiftToFriend(GymOwner.Owner);
		}
	}
 
     public class WhenNetworkStateUnkownHandler : TreeHandler
	{
		public override void TapOnTree()
		{
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.NoIcon;
	}
  }
