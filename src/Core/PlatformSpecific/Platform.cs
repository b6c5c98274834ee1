/*
 * Base for per-platform settings: subclasses supply the store URL, purchase manager and analytics
 * and ad keys, while it opens the store through Unity and gives empty defaults for social networks
 * and backup marking.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Social.Networks;
using UnityEngine;

namespace GalraLio.MyGym.Core.PlatformSpecific
{
	public abstract class Platform: IStoreOpener, IGameAnalyticsKeysProvider, IUnityAdsIdProvider,IAppodealKeyProvider, ISocialNetworksProvider
	{
		public void OpenStore()
		{
			Application.OpenURL(StoreUrl);
		}

		public abstract IAPManager CreateInAppManager();

		public abstract string GameAnalyticsGameKey { get; }
		public abstract string GameAnalyticsGameSecret { get; }


		public abstract string UnityAdsId { get; }
		public abstract string AppodealKey { get; }


		public virtual List<SocialNetwork> Networks 
		{ 
			get
			{
				// Returns a new empty list on each access unless overridden.
				return new List<SocialNetwork>();
			}
		}

		public virtual void MarkFileAsNonBackUpable(string path) { }

		protected abstract string StoreUrl { get; }
	}
}
