/*
 * Reward amounts for an offer, read from the JSON keys coins and bucks.
 */
using Newtonsoft.Json;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
	public class SpecialOfferContent
	{
		[JsonProperty("coins")]
		public int Coins { get; set; }

		[JsonProperty("bucks")]
		public int Bucks { get; set; }
	}
}
