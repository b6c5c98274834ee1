/*
 * Keeps the command chain waiting until the analytics manager finishes its asynchronous
 * initialization, then releases it.
 */
using System.Runtime.CompilerServices;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Analytics;

namespace GalraLio.MyGym.Core.Strange.Commands.Technical {
	public class InititalizeAnalyticsCommand : Command {
		[Inject]
		public IAnalytics AnalyticsManager { get; set; }

		public override async void Execute() {
			Retain();

			var isAppInstalledNow = await AnalyticsManager.InitAsync();

			Release();
		}
	}
}
