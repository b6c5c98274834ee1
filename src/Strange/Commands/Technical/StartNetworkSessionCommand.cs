using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Network.Messages;
using UnityEngine;

namespace GalraLio.MyGym.Strange.Commands.Technical
{
	public class StartNetworkSessionCommand : strange.extensions.command.impl.Command
	{
		[Inject]
		public Session Session { get; set; }
		[Inject]
		public Messaging Messaging { get; set; }
		[Inject]
		public NetworkSessionStarted NetworkSessionStarted { get; set; }

		/// <summary>
		/// Retries every five seconds while the player is running; the retained command is released
		/// after the first attempt, so later retries run outside the command's lifetime.
		/// </summary>
		public override async void Execute()
		{
			Retain();
			while (Application.isPlaying)
			{
				var task = Session.TryStartSession();
				await task;
				Release();

				if (task.Result == LoginStatus.OK)
				{
					// Listeners learn of the session before messaging is initialised.
					NetworkSessionStarted.Dispatch();
					Messaging.Init();
					break;
				}
				await Task.Delay(5000);
			}
		}
	}
}
