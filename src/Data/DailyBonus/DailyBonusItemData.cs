/*
 * JSON item state: a reward cost, an unlock price, and closed, paid and isTop flags, with closed
 * starting true.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.DataProcessing.CSV;

namespace GalraLio.MyGym.Data.DailyBonus
{
	[JsonObject]
	public class DailyBonusItemData
	{
		public Cost reward = new Cost();

		public Cost unlockPrice = new Cost();

		public bool closed = true;

		public bool paid;

		public bool isTop;
	}
}
