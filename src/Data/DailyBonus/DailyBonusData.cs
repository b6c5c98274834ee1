/*
 * JSON record of a day index and an acceptedByUser flag.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.DataProcessing.CSV;

namespace GalraLio.MyGym.Data.DailyBonus
{
	[JsonObject]
	public class DailyBonusData
	{
		public int dayIdx;

		public bool acceptedByUser;
	}
}
