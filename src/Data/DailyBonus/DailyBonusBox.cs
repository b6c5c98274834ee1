/*
 * Picks one reward at random, weighted by each reward's dropRate.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.DataProcessing.CSV;
using UnityEngine;

namespace GalraLio.MyGym.Data.DailyBonus
{
	public class DailyBonusBox
	{
		public DailyBonusReward randomReward
		{
			get
			{
				return this.GetRandomReward();
			}
		}

		private DailyBonusReward GetRandomReward()
		{
			int num = 0;
			foreach (DailyBonusReward dailyBonusReward in this.rewards)
			{
				num += dailyBonusReward.dropRate;
			}
			// The roll falls in [0, total). With rates 10 and 30, a roll of 25 passes the first
			// (10) and lands on the second (40). A total of 0 matches nothing, so an error is
			// logged and null is returned.
			int roll = UnityEngine.Random.Range(0, num);
			int accumulated = 0;
			foreach (DailyBonusReward result in this.rewards)
			{
				accumulated += result.dropRate;
				if (accumulated > roll)
				{
					return result;
				}
			}
			Debug.LogError("DailyBonusReward ACHTUNG!!!");
			return null;
		}

		public List<DailyBonusReward> rewards = new List<DailyBonusReward>();
	}
}
