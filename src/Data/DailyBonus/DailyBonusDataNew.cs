/*
 * JSON record of a day number and an acceptedByUser flag.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.DataProcessing.CSV;

namespace GalraLio.MyGym.Data.DailyBonus
{
	[JsonObject]
	public class DailyBonusDataNew
	{
		public int dayNumber;

		public bool acceptedByUser;
	}
}
