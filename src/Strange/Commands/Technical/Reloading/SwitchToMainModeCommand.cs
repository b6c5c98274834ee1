/*
 * Switches the game into MainGame mode. It takes no parameters and does not hold the chain.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Logic.Core;

namespace GalraLio.MyGym.Strange.Commands.Technical.Reloading {
	public class SwitchToMainModeCommand: Command {
		[Inject]
		public Game Game { get; set; }
		
		public override void Execute() {
			Game.SwitchGameMode(GameMode.MainGame);
		}
	}
}
