/*
 * JSON item state holding a reward cost and a claimed flag.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.DataProcessing.CSV;

namespace GalraLio.MyGym.Data.DailyBonus
{
	[JsonObject]
	public class DailyBonusItemDataNew
	{
		public Cost reward = new Cost();

		public bool claimed;
	}
}
