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
		/// Only the Startup state is dispatched; the injected components are otherwise unused.
		/// </summary>
		public override void Execute() {
			SwitchGameState.Dispatch(GameState.Startup);
		}
	}
}
