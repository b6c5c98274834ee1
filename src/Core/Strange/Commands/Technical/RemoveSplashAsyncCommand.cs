/*
 * Two ways to hide the splash: RemoveSplashCommand holds the chain until Hide calls back with
 * Release, while RemoveSplashAsyncCommand passes no callback and lets the chain move on at once.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Core.Strange.Commands.Technical {
	public class RemoveSplashCommand: Command {
		[Inject]
		public ISplash Splash { get; set; }

		public override void Execute() {
			Retain();
			
			Splash.Hide(Release);
		}
	}
	
	public class RemoveSplashAsyncCommand: Command {
		[Inject]
		public ISplash Splash { get; set; }
		
		public override void Execute() {
			Splash.Hide(null);
		}
	}
}
