using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.PlayerProfile;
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
		[Inject]
		public ISocialManager SocialManager { get; set; }
		[Inject]
		public IUserLegal UserLegal { get; set; }
		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }

		/// <summary>
		/// Retries every five seconds while the player is running; the retained command is released
		/// after the first attempt, so later retries run outside the command's lifetime.
		/// </summary>
		public override async void Execute()
		{
			Retain();
			var released = false;
			while (Application.isPlaying)
			{
				var task = Session.TryStartSession();
				await task;
				if (!released)
				{
					Release();
					released = true;
				}

				if (task.Result == LoginStatus.OK)
				{
					// Listeners learn of the session before messaging is initialised.
					NetworkSessionStarted.Dispatch();
					Messaging.Init();
					// The networks that sign in at start (Google Play) or that kept their session
					// (Facebook) are signed in, once the player has consented to the processing of his
					// personal data (LoginAndSync would ask him for it again).
					if (UserLegal.HasGivenConsentToProcessPersonalData)
						foreach (var network in SocialManager.GetAll(any => true, false))
							if (network.AutoLogin || await network.NeedRelogin(PlayerProfile)) await network.LoginAndSync(UserLegal);
					break;
				}
				await Task.Delay(5000);
			}
		}
	}
}
