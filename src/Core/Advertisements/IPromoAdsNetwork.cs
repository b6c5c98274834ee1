using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Advertisements
{
	/// <summary>
	/// An ad network that shows promotional ads at a placement.
	/// </summary>
	public interface IPromoAdsNetwork
	{
		void Init(bool canUsePersonalData);
		void Reset();
		void UpdateAds();

		/// <summary>Completes when the promo has been shown and closed, or could not be shown.</summary>
		Task ShowPromoAsync(string placement);
	}
}
