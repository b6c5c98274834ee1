/*
 * Keeps the command retained until the startup legal check finishes, then releases it.
 */
using strange.extensions.command.impl;

namespace GalraLio.MyGym.Core.Legal
{
	public class CheckLegalIssuesCommand : Command
	{
		[Inject] public IUserLegal UserLegal { get; set; }

		public override async void Execute()
		{
			Retain();
			await UserLegal.PerformStartupCheck();
			Release();
		}
	}
}
