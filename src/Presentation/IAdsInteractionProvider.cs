using System;
using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Presentation
{
	/// <summary>
	/// Rewarded videos for the views (PresentationAdvertisements): whether one can be shown, show
	/// it, and grant the reward once the player has watched it.
	/// </summary>
	public interface IAdsInteractionProvider
	{
		bool IsRewardedVideoAvailable(string placement);

		void RequestRewardedVideo();

		/// <summary>
		/// True when the video starts; the callback then tells whether it was watched, with the
		/// reward it earned.
		/// </summary>
		bool ShowRewardedVideo(Action<bool, Cost> callback, string placement);

		bool ShowRewardedVideo(Action<bool> callback, string placement);

		/// <summary>Shows the reward popup; the reward is granted when it is closed.</summary>
		void ConfirmAdReward(Cost reward);
	}
}
