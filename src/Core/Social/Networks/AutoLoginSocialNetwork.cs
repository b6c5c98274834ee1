/*
 * Decides whether a social network logs in at startup using per-network PlayerPrefs keys. Once a
 * login succeeds it always auto-logs in; before that it gets a few startup attempts, and each
 * failure uses one.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace GalraLio.MyGym.Core.Social.Networks
{
	public abstract class AutoLoginSocialNetwork : SocialNetwork
	{
		protected abstract Task<bool> TryLoginAsyncInternal(bool silentLogin);
		private string WasConnectedKey => $"{Type}WasConnected";

		private string ConnectionAttemptKey => $"{Type}Attempts";

		protected virtual int ConnectionAttemptsCount => 3;

		public sealed override bool AutoLogin 
		{ 
			get
			{
				return WasConnected || ForceStartUpLoginsAttempts > 0;
			}
		}

		public override bool LoginAsynchronously 
		{ 
			get
			{
				return WasConnected;
			}
		}

		private bool WasConnected
		{
			get
			{
				// The flag is stored as bool.ToString text, so a missing key reads as false.
				return PlayerPrefs.GetString(WasConnectedKey) == true.ToString();
			}
			set
			{
				PlayerPrefs.SetString(WasConnectedKey, value.ToString());
			}
		}

		private int ForceStartUpLoginsAttempts
		{
			get
			{
				if(!PlayerPrefs.HasKey(ConnectionAttemptKey))
				{
					return ConnectionAttemptsCount;
				}

				return PlayerPrefs.GetInt(ConnectionAttemptKey);
			}
			set
			{
				PlayerPrefs.SetInt(ConnectionAttemptKey, value);
			}
		}


		protected sealed async override Task<bool> TryLoginAsync()
		{
			bool prevStateConnection = WasConnected;

			// Only a network that has connected before logs in silently.
			bool loginResult = await TryLoginAsyncInternal(prevStateConnection);

			if (loginResult)
			{
				WasConnected = true;
			}
			else
			{
				// With the default of 3, three failures bring the count to 0, and AutoLogin turns
				// false unless a connection has happened.
				ForceStartUpLoginsAttempts--;
			}

			return loginResult;
		}

		public override void SignOut()
		{
			base.SignOut();
			// do not need to reset WasConnected - it means that we need some time to determine which network will be used, and after this chosen network will stored
			ForceStartUpLoginsAttempts = ConnectionAttemptsCount;
		}
	}
}
