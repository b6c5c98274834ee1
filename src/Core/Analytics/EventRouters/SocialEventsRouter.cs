/*
 * Reports social actions to analytics. Subscribe attaches one handler per injected signal, and
 * each handler sends a named game event, usually with the player's profile level and an equipment
 * id or follower total as parameters. Unsubscribe detaches the same handlers and skips any signal
 * that is null.
 */
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Core.Analytics.EventRouters
{
	public class SocialEventsRouter : AnalyticEventsRouter
	{
		[Inject] public ILogicPlayerProfile PlayerProfile { get; set; }
		[Inject] public IFriendsManager FriendsManager { get; set; }
        [Inject] public FollowerChanged FollowerChanged { get; set; }
        [Inject] public GymLiked GymLiked { get; set; }
		[Inject] public FixHelpProvided FixHelpProvided { get; set; }
        [Inject] public FixHelpRequested FixHelpRequested { get; set; }
		[Inject] public FixHelpRequestShared FixHelpRequestShared { get; set; }

		protected override void Subscribe()
		{
			FollowerChanged.AddListener(OnFollowerChanged);
            GymLiked.AddListener(OnGymLiked);
            FixHelpRequested.AddListener(OnFixHelpRequested);
            FixHelpProvided.AddListener(OnFixHelpProvided);
			FixHelpRequestShared.AddListener(OnFixHelpRequestShared);
		}

		protected override void Unsubscribe()
		{
			FollowerChanged?.RemoveListener(OnFollowerChanged);
            GymLiked?.RemoveListener(OnGymLiked);
            FixHelpRequested?.RemoveListener(OnFixHelpRequested);
            FixHelpProvided?.RemoveListener(OnFixHelpProvided);
			FixHelpRequestShared?.RemoveListener(OnFixHelpRequestShared);
		}

		private void OnFixHelpRequestShared()
		{
			Analytics.GameEvent("Fix Help Requested Shared", 
                                new GameEventParam("Level", PlayerProfile.level));
		}

		private void OnFixHelpProvided(int id)
		{
			Analytics.GameEvent("Fix Help Provided",
								new GameEventParam("Equipment ID", id));
		}

		private void OnFixHelpRequested(int id)
		{
			// Unlike the provided case, a request sends the player's level along with the
			// equipment id.
			Analytics.GameEvent("Fix Help Requested",
								new GameEventParam("Level", PlayerProfile.level),
								new GameEventParam("Equipment ID", id));
		}

		private void OnGymLiked(int likes)
		{
			// The likes count passed by the signal is not sent; only the event name is reported.
			Analytics.GameEvent("Gym Liked");
		}

		private void OnFollowerChanged(Player player)
		{
			// A Followee change is reported as an added follower and a Follower change as a
			// removed one; any other type sends nothing. Both report FriendsManager.TotalFollowers
			// as it reads when the signal fires.
			if (player.Type == PlayerType.Followee)
			{
				Analytics.GameEvent("Follower added",
		                            new GameEventParam("Level", PlayerProfile.level),
	                                new GameEventParam("Total followers", FriendsManager.TotalFollowers));
			}
			else if (player.Type == PlayerType.Follower)
			{
				Analytics.GameEvent("Follower removed",
		                            new GameEventParam("Level", PlayerProfile.level),
									new GameEventParam("Total followers", FriendsManager.TotalFollowers)
					               );
			}
		}
    }
}
