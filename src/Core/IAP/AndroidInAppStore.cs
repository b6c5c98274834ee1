using UnityEngine;
using UnityEngine.Purchasing.Security;

namespace GalraLio.MyGym.Core.IAP
{
	/// <summary>
	/// The Google Play store: receipts are checked on the device, then by the game server.
	/// </summary>
	internal class AndroidInAppStore : MobileInAppStore
	{
		protected override string StoreName
		{
			get { return "GooglePlay"; }
		}

		/// <summary>
		/// The store's public key (the generated obfuscated key data) is not part of these sources,
		/// so none is passed.
		/// </summary>
		protected override IValidator CreateLocalValidator()
		{
			return new CrossPlatformValidatorWrapper(new CrossPlatformValidator(null, null, Application.identifier));
		}
	}
}
