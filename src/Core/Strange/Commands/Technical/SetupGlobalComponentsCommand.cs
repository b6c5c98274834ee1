/*
 * Brings the global services up at launch and then moves the game into its Startup state.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Core.Strange.Commands.Technical {
	public class SetupGlobalComponentsCommand: Command {
		[Inject]
		public GalraLio.MyGym.Logic.Core.Game Game { get; set; }
		
		[Inject]
		public ISocialManager SocialManager { get; set; }
		
		[Inject]
		public IFriendsManager FriendsManager { get; set; }
		
		[Inject]
		public ISplash Splash { get; set; }
		
		[Inject]
		public SwitchGameState SwitchGameState { get; set; }

		/// <summary>
		/// Injecting the social manager initializes the social networks; the friends manager starts
		/// with them.
		/// </summary>
		public override void Execute() {
			// The friends manager is initialized before the Startup state is dispatched, so
			// whatever reacts to Startup runs after this initialization.
			FriendsManager.Initialize();
			SwitchGameState.Dispatch(GameState.Startup);
		}
	}
}
