/*
 * Starts the Soomla Traceback SDK once with a user id. Init does nothing in the editor, on
 * platforms other than Android or iPhone, or after it has already started.
 */
using Soomla.Traceback;
using UnityEngine;

namespace GalraLio.MyGym.Core.Analytics.Platforms
{
	public class SoomlaGlobalContext
	{
		private readonly string AppKey = "YOUR_SOOMLA_APP_KEY";

		public bool IsSupported
		{
			get { return !Application.isEditor && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer); }
		}

		public bool IsInitialized { get; private set; }

		public void Init(string userId)
		{
			if (IsSupported && !IsInitialized)
			{
				SoomlaTraceback.Initialize(AppKey, userId);
				IsInitialized = true;
			}
		}
	}
}
