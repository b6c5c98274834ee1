/*
 * Logs the current session out; the command does not retain, so the chain continues once Logout
 * returns.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Network;

namespace GalraLio.MyGym.Strange.Commands.Technical.Reloading
{
	public class LogOutFromSessionCommand : Command
	{
		[Inject]
		public Session Session { get; set; }
		
		public override void Execute()
		{
			Session.Logout();
		}
	}
}
