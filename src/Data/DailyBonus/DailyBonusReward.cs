/*
 * Turns a CSV reward row into a Cost and rolls a fresh random count on each read of reward.
 */
using System;

using GalraLio.MyGym.DataProcessing.CSV;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.DailyBonus
{
	public class DailyBonusReward
	{
		public Cost reward
		{
			get
			{
				return this.GetReward();
			}
		}

		[CSVName("")]
		private Cost GetReward()
		{
			// "Coins" and "Bucks" select a currency; any other tag is read as a storable type.
			if (this._reward == "Coins")
			{
				return new Cost(Cost.CostType.CoinsOnly, this.randomCount, 0);
			}
			if (this._reward == "Bucks")
			{
				return new Cost(Cost.CostType.BucksOnly, this.randomCount, 0);
			}
			return new Cost(Storable.AsStorableType(this._reward), this.randomCount);
		}

		private int randomCount
		{
			get
			{
				// The +1 is needed because integer Random.Range excludes its max, so a range of 5
				// to 10 can give 10.
				return UnityEngine.Random.Range(this.countMin, this.countMax + 1);
			}
		}

		public int boxId;

		public int dropRate;

		public int countMin;

		public int countMax;

		[CSVName("reward")]
		protected string _reward;
	}
}
