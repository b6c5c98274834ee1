using System;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.JuiceBar
{
	/// <summary>
	/// Saved state of a juice being made at the juice bar: the juice and the timer until it is
	/// ready.
	/// </summary>
	public class JuiceOrder
	{
		public StorableType id;

		public TimerFloat time;

		public JuiceOrder()
		{
		}

		public JuiceOrder(StorableType id, TimeSpan time)
		{
			this.id = id;
			this.time = new TimerFloat((float) time.TotalSeconds);
		}
	}
}
