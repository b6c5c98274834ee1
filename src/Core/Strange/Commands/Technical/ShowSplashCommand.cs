/*
 * Shows the splash and keeps the command chain waiting until Show calls back with Release.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Core.Strange.Commands.Technical {
	public class ShowSplashCommand: Command {
		[Inject]
		public ISplash Splash { get; set; }

		public override void Execute() {
			Retain();
			
			Splash.Show(Release);
		}
	}
}
