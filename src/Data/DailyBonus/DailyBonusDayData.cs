/*
 * Plain record of a day, a level and one box number.
 */
using GalraLio.MyGym.DataProcessing.CSV;

namespace GalraLio.MyGym.Data.DailyBonus
{
	public class DailyBonusDayData
	{
		public int day;

		public int level;

		public int box1;
	}
}
