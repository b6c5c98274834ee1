/*
 * Exposes the injected analytics service through a static instance and keeps its game object alive
 * across scene loads.
 */
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Analytics;

namespace GalraLio.MyGym.Core
{
	[System.Obsolete]
	public class AnalyticsCore : strange.extensions.mediation.impl.View
	{
		[Inject]
		public IAnalytics Analytics { get; set; }

		public static AnalyticsCore instance { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			// Each Awake overwrites the static field, so the last view to wake becomes the
			// instance.
			instance = this;
		}

		protected override void Start()
		{
			base.Start();

			DontDestroyOnLoad(gameObject);
		}
	}
}
