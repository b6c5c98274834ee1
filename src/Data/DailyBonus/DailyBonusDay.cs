/*
 * Deals the day's boxes in shuffled order, giving each box once per round before it reshuffles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.DataProcessing.CSV;
using UnityEngine;

namespace GalraLio.MyGym.Data.DailyBonus
{
	public class DailyBonusDay
	{
		public DailyBonusBox randomBox
		{
			get
			{
				return this.GetRandomBox();
			}
		}

		private DailyBonusBox GetRandomBox()
		{
			// With 3 boxes the index runs 0, 1, 2 and then wraps to 0, so the next call
			// reshuffles; an empty list throws on the index.
			if (this.boxIdx == 0)
			{
				this.boxes = (from a in this.boxes
				orderby Guid.NewGuid()
				select a).ToList<DailyBonusBox>();
			}
			DailyBonusBox result = this.boxes[this.boxIdx];
			this.boxIdx++;
			this.boxIdx %= this.boxes.Count;
			return result;
		}

		public int dayIdx = 1;

		public int level = 1;

		public DailyBonusBox mandatoryBox;

		public List<DailyBonusBox> boxes = new List<DailyBonusBox>();

		private int boxIdx;
	}
}
